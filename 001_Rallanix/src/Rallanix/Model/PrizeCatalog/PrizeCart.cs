/*
 * One cart line that pairs a Prize with a quantity and works out how far that quantity can go,
 * given the customer's remaining points, the stock and the prize's exchange cap. Setting Quantity
 * recomputes the shared cart totals, which in turn change what every line can afford.
 */
using Rallanix.ViewModels;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;

namespace Rallanix.Model.PrizeCatalog
{
    public class PrizeCart : BaseNotificationChangedModel
    {
        public Prize Prize { get; set; }

        private int _quantity = 0;

        #region properties

        public int Quantity
        {
            get => _quantity;
            set
            {
                _quantity = value;
                // The totals refresh on the shared cart even when this line is not in it; the
                // setter raises no change notification of its own.
                Cart.Current.UpdateItemsCounting();
            }
        }

        // Los puntos propios - los puntos acumulados + si se agregra le que se esta agregando
        public int MaxValue
        {
            get
            {
                // Points already spent on this line count back in: 500 available, a price of 1,000
                // and a quantity of 2 give (500 + 2,000) / 1,000 = 2 units in total.
                int quantityPoints = Prize.Points > 0 ? ((Prize.AvailablePoints + (Prize.Points * Quantity)) / Prize.Points) : int.MaxValue;
                int quantityConf = Prize.MaxExchange == 0 ? int.MaxValue : Prize.MaxExchange;

                return (new List<int> { quantityPoints, Prize.Stock, quantityConf }).Min();

            }
        }

        public int MaxAvailable
        {
            get
            {
                // How many more units fit: the same example gives 0 by points, while a stock of 5
                // less the 2 held leaves 3.
                int quantityPoints = Prize.Points > 0 ? (Prize.AvailablePoints / Prize.Points) : int.MaxValue;
                int quantityConf = Prize.MaxExchange == 0 ? int.MaxValue : Prize.MaxExchange - Quantity;

                return (new List<int> { quantityPoints, Prize.Stock - Quantity, quantityConf }).Min();

            }
        }

        #endregion
    }
}

/*
 * Sale line item in which only Name raises a change notification, and Total is computed from the
 * other two numbers.
 */
using Rallanix.ViewModels;

namespace Rallanix.Model.SaleRegistration
{
    public class Product : BaseNotificationChangedModel
    {
        public string _name;
        public string Name { get => _name; set { _name = value; OnPropertyChanged("Name"); } }
      
        public string Code { get; set; }

        public int Quantity { get; set; }

        public double UnitPrice { get; set; }

        /// <summary>
        /// Recomputed on each read: for example, Quantity 3 at UnitPrice 2.5 gives 7.5. No
        /// notification fires when either input changes.
        /// </summary>
        public double Total { get => Quantity * UnitPrice; }
    }
}

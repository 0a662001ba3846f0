/*
 * Catalog prize that works out its effective price, how many units the customer can still take,
 * and the labels, image and colors the catalog shows for it. Points applies any promotion to the
 * base price _Points. MaxToExchange combines that price with the customer's balance minus the
 * shared cart total, the stock and the exchange cap, and most display properties branch on whether
 * it is above zero. Each read goes back to CustomerProfile.Instance and Cart.Current, so the
 * results change as the cart changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Rallanix.ViewModels;
using Rallanix.Resx;
using System.Globalization;
using Rallanix.Model.Profile;

namespace Rallanix.Model.PrizeCatalog
{
    public class Prize : BaseNotificationChangedModel, ICloneable
    {
        public long Id { get; set; }

        public String Name { get; set; }

        public String Description { get; set; }

        public String Brand { get; set; }

        public double _Points { get; set; }

        public int MaxExchange { get; set; }

        public int Stock { get; set; }

        public String Code { get; set; }

        public List<string> ImageURLList { get; set; } = new List<string>();

        public long CatalogId { get; set; }

        public long CategoryId { get; set; }

        public long SpecialCategoryId { get; set; }

        public bool Outstanding { get; set; }

        public string TermsAndConditions { get; set; }

        public double AvgQualification { get; set; }

        /// <summary>
        /// HasPromotion,
        /// Kind IN (33/*'PROMO POR DESCUENTO'*/,35/*'PROMO POR CATEGORIA'*/),
        /// [PromotionPercentage]
        /// </summary>
        public long Kind { get; set; }
        public bool HasPromotion { get; set; }
        public double Promotion { get; set; }//Porcentage or new Price

        /// <summary>
        /// Balance left after the cart: 3,000 points with 1,200 in the cart gives 1,800.
        /// </summary>
        public int AvailablePoints { get => CustomerProfile.Instance.Points - Cart.Current.TotalPointsInKart; }

        public int MaxToExchange
        {
            get
            {
                PrizeCart item = null;
                // If the prize is already in the cart, that line's own remaining allowance is
                // used; when several lines match, the last one wins.
                foreach (var prizeCart in Cart.Current.Items)
                {
                    if (prizeCart.Prize.Id == Id)
                    {
                        item = prizeCart;
                    }
                }
                if (item != null)
                {
                    return item.MaxAvailable;
                }
                else
                {
                    // Integer division: 1,800 available at 700 points each allows 2. A price of 0
                    // sets no limit from points.
                    int quantityPoints = Points > 0 ? (AvailablePoints / Points) : int.MaxValue;
                    // A MaxExchange of 0 means there is no per-exchange cap.
                    int quantityConf = MaxExchange == 0 ? int.MaxValue : MaxExchange;

                    // Example: 2 by points, a stock of 5 and no cap give 2.
                    return (new List<int> { quantityPoints, Stock, quantityConf }).Min();

                }

            }
        }

        public string ImageURL
        {
            get
            {
                if (ImageURLList.Count > 0)
                    return ImageURLList[0];
                else
                    return null;
            }
        }

        public string RedeemLabel
        {
            get
            {
                if (MaxToExchange > 0)
                {
                    return AppResources.ReadyToExchange;
                }
                else
                {
                    // Shows the shortfall when the price exceeds what is left: a price of 1,000
                    // against 400 available shows 600 with invariant grouping. Any other reason
                    // for being unavailable, such as no stock, gives the fixed text.
                    if (Points - AvailablePoints > 0)
                    {
                        var points = string.Format(CultureInfo.InvariantCulture, "{0:#,##0}", Points - AvailablePoints);
                        return string.Format(AppResources.NeedMorePoints, points);
                    }
                    else
                    {
                        return "No disponible";
                    }
                }
            }
        }

        public bool CanReedem { get => MaxToExchange > 0; }
        public string AddCartPath
        {
            get
            {
                if (MaxToExchange > 0)
                {
                    return "btn_cart_orange.png";
                }
                else {
                    return "btn_disabled_cart.png";
                }
            }
        }


        public Color ReadyToRedeemColor
        {
            get
            {
                if (MaxToExchange > 0)
                {
                    // The resource must exist and hold a Color, or the unboxing cast throws; the
                    // same holds for the two lookups below.
                    App.Current.Resources.TryGetValue("Secondary", out var stylesDictionary);
                    return (Color)stylesDictionary;
                }
                else
                {
                    return Color.Black;
                }
            }
        }

        public Color ReadyToRedeemButtonColor
        {
            get
            {
                if (MaxToExchange > 0)
                {
                    App.Current.Resources.TryGetValue("Orange", out var stylesDictionary);
                    return (Color)stylesDictionary;
                }
                else
                {
                    App.Current.Resources.TryGetValue("ButtonGray", out var stylesDictionary);
                    return (Color)stylesDictionary;
                }
            }
        }

        public string PromotionQuantity
        {
            get
            {
                // Kinds 33 and 35 treat Promotion as a fraction and show it as a percent, so 0.25
                // gives 25%. Other kinds treat Promotion as the new price and show its difference
                // from the base: 800 against 1,000 gives -200.
                if (!HasPromotion)
                    return "";
                else if (new List<long>() { 33, 35 }.Contains(Kind))
                    return $"{(int)(Promotion * 100)}%";
                else
                    return $"{Promotion - _Points}";
            }
        }


        public string PromotionType
        {
            get
            {
                if (!HasPromotion)
                    return "";
                else if (new List<long>() { 33, 35 }.Contains(Kind))
                    return "Descuento";
                else
                    return "Puntos";
            }
        }

        public string PointsLabel
        {
            get
            {
                // With a promotion, the discounted price is prefixed with Ahora, while
                // PromotionLabel shows the base price with Antes.
                if (HasPromotion)
                {
                    return $"Ahora {Points:#,##0} puntos";
                }
                else
                {
                    return $"{Points:#,##0} puntos";
                }
            }
        }

        public string PromotionLabel
        {
            get
            {
                return HasPromotion ? $"Antes {_Points:#,##0} puntos" : "";
            }
        }

        public int Points
        {
            get
            {
                // Kinds 33 and 35 subtract the fraction: a base of 1,000 at 0.25 gives 750,
                // truncated to int. Other promotion kinds return Promotion itself as the price.
                if (!HasPromotion)
                {
                    return (int)_Points;
                }
                else if (new List<long>() { 33, 35 }.Contains(Kind))
                {
                    return (int)(_Points - (_Points * Promotion));
                }
                else
                {
                    return (int)Promotion;
                }
            }
            // The setter stores the base price, so while a promotion applies, reading back can
            // give a different number from the one set.
            set => _Points = value;
        }

        public object Clone()
        {
            // Shallow copy: the clone shares the same ImageURLList with the original.
            return this.MemberwiseClone();
        }
    }
}

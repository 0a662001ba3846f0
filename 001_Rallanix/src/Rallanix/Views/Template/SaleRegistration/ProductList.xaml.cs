/*
 * Shows a sale's products as ProductView controls added to productContainer, and rebuilds them
 * each time a new value is assigned to the Products bindable property. Each row gets the list's
 * ClickCommand at the moment it is built, with its own Product as the command parameter, so
 * ClickCommand should be set before Products.
 */
using Rallanix.Model.SaleRegistration;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Rallanix.Views.Template.SaleRegistration
{
    public partial class ProductList
    {
        public static BindableProperty ClickCommandProperty =
        BindableProperty.Create(
            propertyName: "ClickCommand",
            returnType: typeof(Command),
            declaringType: typeof(ProductList),
            propertyChanged: ClickCommandPropertyChanged);

        public Command ClickCommand
        {
            get => (Command)GetValue(ClickCommandProperty);
            set
            {
                SetValue(ClickCommandProperty, value);
            }
        }

        static void ClickCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ProductList)bindable;
            control.ClickCommand = (Command)newValue;
        }

        public static BindableProperty ProductsProperty =
        BindableProperty.Create(
            propertyName: "Products",
            returnType: typeof(List<Product>),
            declaringType: typeof(ProductList),
            propertyChanged: ProductsPropertyChanged);

        public List<Product> Products
        {
            get => (List<Product>)GetValue(ProductsProperty);
            set
            {
                SetValue(ProductsProperty, value);
            }
        }

        /// <summary>
        /// Clears all rows first, so a null list leaves the control empty. Adding to or removing
        /// from the List that is already assigned does not call this handler; only assigning a
        /// value does.
        /// </summary>
        static void ProductsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ProductList)bindable;
            var products = (List<Product>)newValue;
            control.productContainer.Children.Clear();
            if (products == null)
                return;
            foreach (var item in products)
            {
                var productView = new ProductView
                {
                    Name = item.Name,
                    Quantity = item.Quantity,
                    Total = item.Total,
                    UnitPrice = item.UnitPrice,
                    CommandParameter = item,

                };
                // Copied once here, so rows built before a later ClickCommand change keep the old
                // command.
                productView.ClickCommand = control.ClickCommand;
                control.productContainer.Children.Add(productView);
            }
        }

        public ProductList()
        {
            InitializeComponent();
        }
    }
}

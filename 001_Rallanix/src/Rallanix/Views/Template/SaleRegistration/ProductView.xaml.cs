/*
 * Displays one product line of a sale registration: each write-only property pushes its value
 * straight into a named XAML element, and the delete button's command and parameter are assigned
 * from outside.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.Template.SaleRegistration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductView : ContentView
    {
        public ProductView()
        {
            // Creates the named elements that every setter below writes to.
            InitializeComponent();
        }

        /// <summary>
        /// Setter-only, so values cannot be read back from this view.
        /// </summary>
        public string Name
        {
            set
            {
                name.Text = value;
            }
        }

        public int Quantity
        {
            set
            {
                quantity.Text = value.ToString();
            }
        }

        public double UnitPrice
        {
            set
            {
                // Invariant culture fixes the separators regardless of device locale, so 1234.5
                // shows "1,234.5" and 3.0 shows "3".
                unitPrice.Text = String.Format(CultureInfo.InvariantCulture, "{0:#,##0.##}", value);
            }
        }
        public double Total
        {
            set
            {
                total.Text= String.Format(CultureInfo.InvariantCulture, "{0:#,##0.##}", value);
            }
        }

        public ICommand ClickCommand
        {
            set
            {
                delete.Command = value;
            }
        }
        /// <summary>
        /// Passed to the delete command when tapped, letting one shared command tell which product
        /// to remove.
        /// </summary>
        public object CommandParameter
        {
            set
            {
                delete.CommandParameter = value;
            }
        }
    }
}

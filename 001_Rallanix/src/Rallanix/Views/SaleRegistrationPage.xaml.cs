/*
 * Builds the page's input form at runtime from the view model's Form list, adding one
 * EntryFormView per field, with a centered "ó" label between neighbouring fields. Each view's text
 * and required-message are bound back to the same Form item by index. Focusing any entry makes its
 * field the required one, and clears and un-requires every other field, so only one alternative
 * holds a value at a time.
 */
using Rallanix.Control;
using Rallanix.Model;
using Rallanix.Model.Entry;
using Rallanix.Resx;
using Rallanix.ViewModels.SaleRegistration;
using Rallanix.Views.Template.Entry;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaleRegistrationPage : ContentPage
    {
        private SearchUserSaleRegistrationViewModel ViewModel { get; set; }
        public SaleRegistrationPage()
        {
            InitializeComponent();
            // The view model must be the binding context before Init runs, because the index-based
            // binding paths built there resolve against it.
            ViewModel = SearchUserSaleRegistrationViewModel.RegistrationByCountry();
            ViewModel.ToastModal = baseLayout.toastModal;
            BindingContext = ViewModel;
            Init();
        }

        void Init()
        {
            Application.Current.Resources.TryGetValue("Gray2", out var gray2);
            Application.Current.Resources.TryGetValue("Secondary", out var secondary);
            ViewModel.Block = true;
            //carga dinámica
            dynamicsFields.Children.Clear();
            for (int i = 0; i < ViewModel.Form.Count; i++)
            {
                BaseEntry c = ViewModel.Form[i];
                EntryFormView myView = new EntryFormView()
                {
                    Field = c,
                    AlertMessageColor = (Color)secondary,
                    FieldColor = (Color)gray2,
                    LabelColor = (Color)gray2,
                };

                // Binding by index ties view i to Form[i], so Form must not be reordered after the
                // views are built.
                myView.SetBinding(EntryFormView.TextProperty, $"Form[{i}].Value");
                myView.SetBinding(EntryFormView.ShowMessageProperty, $"Form[{i}].ShowRequired");
                var entry = (EntryPlus)myView.entry;
                entry.Focused += entry_Focused;
                // The field label is stored on the entry so entry_Focused can find its Form item;
                // fields sharing a label would all stay required together.
                entry.ClassId = c.Label;
                dynamicsFields.Children.Add(myView);
                // Separators go only between fields: three fields give two labels, five children
                // in all.
                if (i < ViewModel.Form.Count - 1)
                {
                    Label label = new Label
                    {
                        Text = "ó",
                        Margin = new Thickness(0, 15, 0, 15),
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                    };
                    dynamicsFields.Children.Add(label);
                }
            }
            ViewModel.Block = false;
        }
        protected override void OnAppearing()
        {
        }

        private void entry_Focused(object sender, FocusEventArgs e)
        {
            foreach (var item in ViewModel.Form)
            {
                // Matches the focused entry to its field through the ClassId set in Init.
                if(item.Label == ((EntryPlus)sender).ClassId)
                {
                    item.Required = true;
                }
                else
                {
                    item.ShowRequired = false;
                    item.Required = false;
                    // Clearing Value also empties the other entries on screen through the two-way
                    // text binding.
                    item.Value = "";
                }
            }
        }
    }
}

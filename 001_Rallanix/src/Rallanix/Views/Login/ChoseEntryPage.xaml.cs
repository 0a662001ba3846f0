/*
 * Builds a login page section in which each option is a white radio button paired with a hidden
 * entry form bound to a field of the page's Model. CreateRadioOption produces one row per field,
 * and those rows are expected to be collected in options. Clicking a radio hides every row's form
 * and fades in the form of the clicked row. focusRadio does the same from code: it checks the
 * radio whose Value matches a field name, runs radioCommand and then reuses the click handler.
 */
using Rallanix.Resx;
using Rallanix.Views.Template.Entry;
using Plugin.InputKit.Shared.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace Rallanix.Views.Login
{
    public partial class ChoseEntryPage : ContentPage
    {
        /// <summary>
        /// Each row comes from CreateRadioOption: Children[0] is the radio and Children[1] is the
        /// form layout. Both handlers index by this order.
        /// </summary>
        protected ObservableCollection<StackLayout> options { get; set; }
        /// <summary>
        /// Copied into each radio when it is created, so it must be assigned before
        /// CreateRadioOption is called.
        /// </summary>
        protected ICommand radioCommand;

        public ChoseEntryPage()
        {
            InitializeComponent();
        }

        protected StackLayout CreateRadioOption(string fieldName, string labelString) {
            StackLayout row = new StackLayout();

            object labelStyle;
            Application.Current.Resources.TryGetValue("OpenSansRegular", out labelStyle);

            var radio = new RadioButton{
                Value = fieldName,
                Text = labelString,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Color = Color.White,
                CircleColor= Color.White,
                TextFontSize = 16d,
                TextColor = Color.White,
                ClickCommand = radioCommand,
                CommandParameter = fieldName
            };

            radio.Clicked += RadioButton_Clicked;

            row.Children.Add(radio);

            StackLayout formLayout = new StackLayout
            {
                IsVisible = false
            };

            EntryFormView entryForm = new EntryFormView();
            // Paths resolve against the page's binding context, e.g. fieldName "Email" binds Text
            // to Model.Email.Value.
            entryForm.SetBinding(EntryFormView.FieldProperty, "Model." + fieldName);
            entryForm.SetBinding(EntryFormView.ShowMessageProperty, "Model." + fieldName + ".ShowRequired");
            entryForm.SetBinding(EntryFormView.TextProperty, "Model." + fieldName + ".Value");
            entryForm.VerticalOptions = LayoutOptions.StartAndExpand;
            entryForm.SetBinding(EntryFormView.ShowLabelProperty, "Model." + fieldName + ".ShowLabel");
            entryForm.FieldColor = Color.White;
            entryForm.AlertMessageColor = Color.White;
            entryForm.LabelColor = Color.White;
            formLayout.Children.Add(entryForm);

            row.Children.Add(formLayout);

            return row;
        }

        void RadioButton_Clicked(object sender, EventArgs e)
        {
            RadioButton radio = (RadioButton)sender;

            // Hiding every form first keeps at most one form visible.
            foreach (var it in options) {
                it.Children[1].IsVisible = false;
            }

            // Finds the row by reference match with each row's first child. If sender is not one
            // of those radios, index is -1 and options[index] throws.
            var index = options.Select(it => it.Children[0]).ToList().IndexOf(radio);
            var formLayout = options[index].Children[1];
            formLayout.IsVisible = true;
            // Resetting opacity makes the 250 ms fade start from fully transparent.
            formLayout.Opacity = 0;
            formLayout.FadeTo(1, 250, Easing.SinIn);
        }

        public void focusRadio(string fieldName)
        {
            object finalRadio = null;

            foreach (var it in options)
            {
                it.Children[1].IsVisible = false;

                RadioButton radio = (RadioButton)it.Children[0];

                // If several rows share fieldName, each one is checked and only the last match's
                // form is shown.
                if((string)radio.Value == fieldName) {
                    radio.IsChecked = true;
                    finalRadio = radio;
                }
            }

            if (finalRadio != null)
            {
                radioCommand?.Execute(fieldName);
                // Passing null EventArgs works because the handler reads only sender.
                RadioButton_Clicked(finalRadio, null);
            }
        }
    }
}

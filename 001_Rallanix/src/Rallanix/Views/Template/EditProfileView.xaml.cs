/*
 * Builds one picker per dynamic profile field when DynamicFields is set, adding each to the
 * DynamicsFields container and binding its selection and required-message flag by list index into
 * Profile.DynamicFields on the binding context.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rallanix.Control;
using Rallanix.Views.Template.Entry;
using Plugin.InputKit.Shared.Controls;
using Rallanix.Resx;
using Rallanix.Effect;
using Rallanix.Model.UserRegistration;
using Newtonsoft.Json;

namespace Rallanix.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileView : ContentView
    {
        public EditProfileView()
        {
            InitializeComponent();
        }

        #region DynamicFields
        /// <summary>
        /// The default is null, so no pickers are built until a list is assigned.
        /// </summary>
        public static BindableProperty DynamicFieldsProperty =
            BindableProperty.Create("DynamicFieldsProperty", typeof(List<DynamicEntry>), typeof(EditProfileView), null, BindingMode.OneWay, propertyChanged: DynamicFieldsPropertyChanged);

        public List<DynamicEntry> DynamicFields
        {
            get => (List<DynamicEntry>)GetValue(DynamicFieldsProperty);
            set => SetValue(DynamicFieldsProperty, value);
        }

        static void DynamicFieldsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = (bindable as EditProfileView);
            var cont = 0;
            // Pickers are created only while the container is empty, so a later list assignment
            // keeps the first set.
            if (uc.DynamicsFields.Children.Count == 0)
            {
                foreach (var _o in (List<DynamicEntry>)newValue)
                {
                    var _f = new PickerFormView { Field = _o, Items = _o.Options, ItemDisplayBinding = new Binding("Value") };
                    _f.IsEnabled = !_o.IsReadOnly;
                    // The index follows list order, so the third entry binds to
                    // Profile.DynamicFields[2].Value; the bound profile must keep its fields in
                    // the same order.
                    _f.SetBinding(PickerFormView.SelectedItemProperty, $"Profile.DynamicFields[{cont}].Value");
                    _f.SetBinding(PickerFormView.ShowMessageProperty, $"Profile.DynamicFields[{cont}].ShowRequired");
                    cont++;
                    uc.DynamicsFields.Children.Add(_f);
                }
            }
        }
        #endregion
    }
}

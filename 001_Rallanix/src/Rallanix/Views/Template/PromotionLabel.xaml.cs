/*
 * A reusable view with two string bindable properties, Quantity and PromotionType. A change to
 * either one copies the new value straight into the Text of a matching named label from the XAML
 * layout, so data bound to the view sets what those labels show.
 */
namespace Rallanix.Views.Template {
    
    
    public partial class PromotionLabel : global::Xamarin.Forms.ContentView {
        
        public PromotionLabel() {
            // This must run before any property change: it loads the XAML and assigns the quantity
            // and promotionType label fields that the change callbacks write to.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// The default is null and binding is OneWay, so a bound source updates the view but the
        /// view never writes back.
        /// </summary>
        public static global::Xamarin.Forms.BindableProperty QuantityProperty = global::Xamarin.Forms.BindableProperty.Create("Quantity", typeof(string), typeof(PromotionLabel), null, global::Xamarin.Forms.BindingMode.OneWay, null, new global::Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate(QuantityPropertyChanged));
        
        private static void QuantityPropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
            var instance = ((PromotionLabel)bindable);
            // A null value is assigned as it is, so clearing the property also clears the label.
            instance.quantity.Text = ((string)(newValue));
        }
        
        public string Quantity {
            get {
                return ((string)(this.GetValue(QuantityProperty)));
            }
            set {
                // SetValue calls the change callback only when the value actually differs, so
                // assigning the same string twice leaves the label untouched.
                this.SetValue(QuantityProperty, value);
            }
        }
        
        public static global::Xamarin.Forms.BindableProperty PromotionTypeProperty = global::Xamarin.Forms.BindableProperty.Create("PromotionType", typeof(string), typeof(PromotionLabel), null, global::Xamarin.Forms.BindingMode.OneWay, null, new global::Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate(PromotionTypePropertyChanged));
        
        /// <summary>
        /// This works like the quantity callback, but targets the promotionType label.
        /// </summary>
        private static void PromotionTypePropertyChanged(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
            var instance = ((PromotionLabel)bindable);
            instance.promotionType.Text = ((string)(newValue));
        }
        
        public string PromotionType {
            get {
                return ((string)(this.GetValue(PromotionTypeProperty)));
            }
            set {
                this.SetValue(PromotionTypeProperty, value);
            }
        }
    }
}

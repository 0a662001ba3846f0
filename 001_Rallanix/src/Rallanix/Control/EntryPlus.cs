/*
 * Extends the Xamarin.Forms Entry with bindable border thickness, border colour, corner radius and
 * padding values, plus two plain flags. The class only stores these values through
 * GetValue/SetValue; nothing in it draws a border or applies the padding itself.
 */
using Rallanix.Model.Entry;
using System.ComponentModel;
using Xamarin.Forms;

namespace Rallanix.Control
{
    [DesignTimeVisible(true)]
    public class EntryPlus : Entry
    {
        /// <summary>
        /// Defaults to 0 and uses a one-way binding, so a bound source can set the thickness but a
        /// change on the control is never written back.
        /// </summary>
        public static BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(EntryPlus), 0, BindingMode.OneWay);
        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(EntryPlus), Color.Transparent, BindingMode.OneWay);
        /// <summary>
        /// This is a plain auto-property, not a BindableProperty, so it cannot be the target of a
        /// binding and raises no change notification.
        /// </summary>
        public Color TintColor { get; set; }
        public int BorderThickness
        {
            get
            {
                return (int)GetValue(BorderThicknessProperty);
            }
            set
            {
                SetValue(BorderThicknessProperty, value);
            }
        }
        public Color BorderColor
        {
            get
            {
                return (Color)GetValue(BorderColorProperty);
            }
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }
        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(EntryPlus), 0, BindingMode.OneWay);
        public int CornerRadius
        {
            get
            {
                return (int)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
        /// <summary>
        /// The default is Thickness(5), which is 5 units on each of the four sides until a value is
        /// set.
        /// </summary>
        public static BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(EntryPlus), new Thickness(5), BindingMode.OneWay);

        public Thickness Padding
        {
            get
            {
                return (Thickness)GetValue(PaddingProperty);
            }
            set
            {
                SetValue(PaddingProperty, value);
            }
        }
        /// <summary>
        /// This is a plain, non-bindable flag that starts as false and is only stored here.
        /// </summary>
        public bool SmsCode { get; set; } = false;
    }
}

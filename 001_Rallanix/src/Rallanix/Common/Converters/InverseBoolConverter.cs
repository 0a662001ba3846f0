using System;
using System.Globalization;
using Xamarin.Forms;

namespace Rallanix.Common.Converters
{
    /// <summary>
    /// Negates a bool binding, both ways; anything that is not a bool reads as false.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}

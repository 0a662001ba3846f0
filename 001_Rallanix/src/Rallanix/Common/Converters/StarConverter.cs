using System;
using System.Globalization;
using Xamarin.Forms;

namespace Rallanix.Common.Converters
{
    /// <summary>
    /// Star image for a rating: the star whose position (the converter parameter, 1 to 5) is at
    /// most the rating is lit, the others are empty.
    /// </summary>
    public class StarConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int rate = value == null ? 0 : System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            int.TryParse(parameter?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int position);
            return ImageSource.FromFile(rate >= position ? "estrella_modal_active.png" : "estrella_modal.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

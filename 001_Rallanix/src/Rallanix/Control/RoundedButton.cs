/*
 * Makes a button with an 8-unit corner radius; both platform branches set the same value. It also
 * has a 1-unit border, zero padding, and an image placed left of the text with no spacing.
 */
using Xamarin.Forms;

namespace Rallanix.Control
{
    public class RoundedButton : Button
    {
        public RoundedButton()
        {
            if (Device.RuntimePlatform == "Android")
            {
                CornerRadius = 8;
            }
            else
            {
                CornerRadius = 8;
            }
            BorderWidth = 1;
            Padding = 0;
            ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 0);
        }
    }
}

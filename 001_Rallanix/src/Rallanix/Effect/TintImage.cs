/*
 * Routes to the platform effect Rallanix.TintImage, carrying a TintColor value.
 */
using Xamarin.Forms;

namespace Rallanix.Effect
{
    public class TintImage : RoutingEffect
    {
        public Color TintColor { get; set; }

        public TintImage() : base("Rallanix.TintImage")
        {
        }
    }
}

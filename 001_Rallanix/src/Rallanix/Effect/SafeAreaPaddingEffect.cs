/*
 * Marks an element for the platform effect resolved under the Rallanix.SafeAreaPaddingEffect id.
 */
using Xamarin.Forms;

namespace Rallanix.Effect
{
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        public SafeAreaPaddingEffect() : base("Rallanix.SafeAreaPaddingEffect")
        {
        }
    }
}

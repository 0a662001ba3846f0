/*
 * Recolors the native image of a Forms element that carries the TintImage effect, replacing its
 * colors with the effect's TintColor while keeping its shape.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ImageView = Android.Widget.ImageView;

namespace Rallanix.Droid.Effects
{
    /// <summary>
    /// Class to tint Image
    /// </summary>
    public class ITintImage : PlatformEffect
    {
        #region Methods

        /// <summary>
        /// Method to attach the controll
        /// </summary>
        protected override void OnAttached()
        {
            try
            {


                Rallanix.Effect.TintImage Effect;
                // The first TintImage among the element's effects supplies the color; without one
                // there is nothing to apply.
                if ((Effect = (Rallanix.Effect.TintImage)Element.Effects.FirstOrDefault(e => e is Rallanix.Effect.TintImage)) == null)
                {
                    return;
                }

                // Only an ImageView takes a color filter here, so any other native control is left
                // as it is.
                if (!(Control is ImageView ctrl))
                {
                    return;
                }

                //filter with the new color
                PorterDuffColorFilter filter = new PorterDuffColorFilter(Effect.TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                // SrcIn keeps the image's alpha and swaps its colors for the tint, so transparent
                // areas stay transparent and icon outlines survive.
                ctrl.SetColorFilter(filter);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Method to detach control
        /// </summary>
        protected override void OnDetached()
        {

        }

        #endregion
    }
}

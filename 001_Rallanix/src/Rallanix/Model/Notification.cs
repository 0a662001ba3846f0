/*
 * Wraps a received message and derives a background color from its status for display.
 */
using Rallanix.ViewModels;

namespace Rallanix.Model
{
    public class Notification : BaseNotificationChangedModel
    {
        public WSClient.Model.MessageSend Message { get; set; }

        /// <summary>
        /// Status 5 yields white; any other status reads the BackGroundGray application resource,
        /// and a missing resource makes the unboxing cast throw.
        /// </summary>
        public Xamarin.Forms.Color ReadyToRedeemColor { get {
                if (Message.Status == 5)
                {
                    return Xamarin.Forms.Color.White;
                }
                else
                {
                    Xamarin.Forms.Application.Current.Resources.TryGetValue("BackGroundGray", out var color);
                    return (Xamarin.Forms.Color)color;
                }
            } }

        public Notification()
        {

        }
    }

}

/*
 * Holds an app-wide notification count, starting at 15000, that raises a property change each time
 * it is set, through the shared Current instance.
 */
using System;
using Rallanix.ViewModels;
namespace Rallanix.DynamicResources
{
    public class GlobalResources : BaseNotificationChangedModel
    {
        private Int16 _notifications = 15000;
        public Int16 Notifications
        {
            get
            {
                return _notifications;
            }

            set
            {
                _notifications = value;
                // Raised on every set, even when the value does not change.
                OnPropertyChanged(nameof(Notifications));

            }
        }

        public GlobalResources() { }
        public static GlobalResources Current = new GlobalResources();
    }
}

/*
 * Shows one push notification and marks it read. NotificationRequest picks the entry from the
 * shared NotificationsList by message Id. RegisterRead reports the read to the customer-area
 * service, then updates the shared list and its unread count. When no entry matched, RegisterRead
 * sends the user to the notifications route instead.
 */
using Rallanix.Extensions;
using Rallanix.Model.Notifications;
using Rallanix.WSClient.CustomerArea;
using Rallanix.WSClient.CustomerArea.Request;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Rallanix.Model;

namespace Rallanix.ViewModels
{
    public class NotificationDetailViewModel : BaseViewModel
    {
        public NotificationDetailViewModel()
        {
            BackCommand = new Command(async () => await Back());
        }
        Model.Notification _notification;

        public Model.Notification Notification
        {
            get
            {
                return _notification;
            }
            set
            {
                _notification = value;
                OnPropertyChanged("Notification");
            }
        }

        public ICommand BackCommand { get; }

        public string NotificationRequest
        {
            set
            {
                // DefaultIfEmpty(null).First() yields null when no message Id matches, a case
                // RegisterRead handles by navigating away.
                Notification = NotificationsList.Current.Notifications.Where(it => it.Message.Id == long.Parse(value)).DefaultIfEmpty(null).First();
            }
        }

        public async void RegisterRead()
        {
            if (Notification == null)
            {
                await Task.Delay(300);
                await Shell.Current.GoToAsync("//home/notifications");
                return;
            }
            // Status 5 is the value this method writes after a read, so a message already at 5
            // sends no second request.
            if (Notification != null && Notification.Message.Status != 5)
            {
                bravovan.CustomerArea.Request.ReadPushRQ request = new bravovan.CustomerArea.Request.ReadPushRQ
                {
                    Session = await Rallanix.DynamicResources.TokenResource.Instance.CustomerArea(),
                    IdMessage = Notification.Message.Id
                };

                await request.Send();

                Notification.Message.Status = 5;
                Notification n = NotificationsList.Current.Notifications.Where(it => it.Message.Id == Notification.Message.Id).First();
                int idx = NotificationsList.Current.Notifications.IndexOf(n);

                // Writing the entry back at its index and recounting statuses other than 5 updates
                // the shared list; e.g. 4 notifications with 1 already at status 5 give a count of
                // 2 after this one is marked.
                NotificationsList.Current.Notifications[idx] = Notification;
                NotificationsList.Current.NumberNotifications = NotificationsList.Current.Notifications.Where(it => it.Message.Status != 5).Count();
            }            
        }

        private async Task Back()
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }
}

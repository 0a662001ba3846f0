/*
 * Binds the notification list screen to the shared NotificationsList. Init fetches only when that
 * shared list is empty and otherwise reuses it, while Refresh always clears and refetches it. Both
 * copy the shared entries into the bound collection and set the empty-state flag from the count.
 * ShowDetail navigates with the message Id that NotificationDetailViewModel parses to find the
 * same entry.
 */
using Rallanix.Extensions;
using Rallanix.Model;
using Rallanix.Model.Notifications;
using Rallanix.WSClient.CustomerArea;
using Rallanix.WSClient.CustomerArea.Request;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Rallanix.Model.Notification;

namespace Rallanix.ViewModels
{
    public class NotificationViewModel : BaseViewModel
    {
        public ObservableCollection<Model.Notification> Notifications { get; set; } = new ObservableCollection<Model.Notification>();

        public ICommand ShowDetailCommand { get; }

        private bool _showMessage;        

        public ICommand ReloadCommand { get; }

        public bool ShowMessage
        {
            get
            {
                return _showMessage;
            }
            set
            {
                _showMessage = value; OnPropertyChanged("ShowMessage");
            }
        }

        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set 
            { 
                _isRefreshing = value; 
                OnPropertyChanged("IsRefreshing"); 
            }
        }

        public NotificationViewModel()
        {
            ShowDetailCommand = new Command<Model.Notification>(async (Model.Notification p) => await ShowDetail(p));
            ReloadCommand = new Command(async () => await Refresh());
        }        

        public async Task Init()
        {
            // An empty shared list is the only trigger for a fetch here, so entries already
            // loaded, including read-status changes written by the detail view, are shown without
            // a new request.
            if (NotificationsList.Current.Notifications.Count == 0)
                await NotificationsList.Current.SearchNotifications();
            Notifications.Clear();
            Notifications.AddRange(NotificationsList.Current.Notifications);

            ShowMessage = Notifications.Count == 0;
        }

        public async Task Refresh()
        {
            NotificationsList.Current.Notifications.Clear();
            await NotificationsList.Current.SearchNotifications();
            Notifications.Clear();
            Notifications.AddRange(NotificationsList.Current.Notifications);

            ShowMessage = Notifications.Count == 0;
            // Cleared last, after the collection is rebuilt, so a bound refresh indicator stays on
            // until the new data is in place.
            IsRefreshing = false;
        }        

        public async Task ShowDetail(Model.Notification messageSend)
        {
            await Shell.Current.GoToAsync($"notification_detail?notificationId={messageSend.Message.Id}");
        }
    }
}

/*
 * Keeps the signed-in customer's recent push messages in a shared singleton. SearchNotifications
 * requests up to 100 messages sent in the last six months, replaces the contents of Notifications
 * with them and recounts NumberNotifications, whose setter raises PropertyChanged for bound views.
 */
using bravovan.CustomerArea.Request;
using Rallanix.DynamicResources;
using Rallanix.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rallanix.Extensions;
using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Rallanix.Model.Notifications
{
    public class NotificationsList : BaseNotificationChangedModel
    {
        private int _numberNotifications;
        

        public static NotificationsList Current { get; } = new NotificationsList();
        public RangeObservableCollection<Notification> Notifications { get; set; } = new RangeObservableCollection<Notification>();
        private NotificationsList() { }

        public async Task SearchNotifications()
        {
            GetMessageSendPushRQ request = new GetMessageSendPushRQ
            {
                Session = await TokenResource.Instance.CustomerArea(),
                DateTo = System.DateTime.Now,
                DateFrom = System.DateTime.Now.AddMonths(-6),
                Pagination = new bravovan.Model.Pagination
                {
                    InitLimit = 0,
                    RowCount = 100
                }
            };
            var response = await request.Send();

            // On any answer other than CORRECT, the current list and count stay as they were.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                return;
            }
            List<Notification> notifications = new List<Notification>();
            foreach (var m in response.MessageSendList)
            {

                notifications.Add(new Notification()
                {
                    Message = m
                });
            }
            // Clear then AddRange replaces the contents of the existing collection rather than the
            // collection object, so views bound to Notifications keep their binding.
            Notifications.Clear();
            Notifications.AddRange(notifications);
            // Counts messages whose Status is not 5. Example: 10 messages with 3 at status 5 gives
            // 7.
            NumberNotifications = Notifications.Count(it => it.Message.Status != 5);
        }

        public int NumberNotifications
        {
            get => _numberNotifications;
            set
            {
                _numberNotifications = value;
                OnPropertyChanged("NumberNotifications");
            }
        }
    }
}

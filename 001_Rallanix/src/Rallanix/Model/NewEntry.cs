/*
 * News item model in which only ImageURL raises a change notification when set; the other
 * properties are plain and give no notification.
 */
using System;
using System.Globalization;
using Rallanix.ViewModels;

namespace Rallanix.Model
{
    public class NewEntry : BaseNotificationChangedModel
    {

        private string _imageURL;

        public long Id { get; set; }
        public string ImageURL { get => _imageURL; set {
                _imageURL = value;
                OnPropertyChanged(nameof(ImageURL));
            } }
        public string Title { get; set; }
        public DateTime Date { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        

        public NewEntry()
        {
        }

        /// <summary>
        /// Formats Date as two-digit day, abbreviated month and four-digit year joined by hyphens,
        /// with es-MX month names regardless of the device culture.
        /// </summary>
        public string DateLabel { get => Date.ToString("dd-MMM-yyyy", new CultureInfo("es-MX")); }
    }

}

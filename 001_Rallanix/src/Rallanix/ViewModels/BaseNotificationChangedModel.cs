/*
 * Base for bindable objects that raises PropertyChanged by name, and does nothing when there are
 * no subscribers.
 */
using System.ComponentModel;

namespace Rallanix.ViewModels
{
    public class BaseNotificationChangedModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) 
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

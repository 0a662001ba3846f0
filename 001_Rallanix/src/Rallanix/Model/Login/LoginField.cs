/*
 * A bindable login form field with a name, a value and a flag for showing the required error;
 * Validate demands a non-empty value.
 */
using Rallanix.DynamicResources;
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Model.Login
{
    public class LoginField : BaseNotificationChangedModel
    {
        private string _name;
        private string _value;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// The setter raises no PropertyChanged, so a view bound to Value is not refreshed when
        /// code sets it.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        public bool ShowRequired
        {
            get
            {
                return _required;
            }
            set
            {
                _required = value;
                OnPropertyChanged("ShowRequired");
            }
        }
        private bool _required = false;


        public bool Validate()
        {
            // Only null and "" fail; whitespace-only text counts as filled.
            bool isValid = Value != null && Value != "";
            ShowRequired = (!isValid);
            return isValid;
        }
    }
}

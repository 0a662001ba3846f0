/*
 * A field holding a bool Value that hides the inherited string Value; when required, Validate
 * accepts it only while Value is true.
 */
namespace Rallanix.Model.Entry
{
    public class BooleanEntry : BaseEntry
    {
        private bool _value = false;
        public bool Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// A plain auto-property, so changing it raises no PropertyChanged.
        /// </summary>
        public bool Show { get; set; } = true;

        public BooleanEntry()
        {
        }

        new public bool Validate()
        {
            IsValid = !Required || Value;
            ShowRequired = !IsValid;
            return IsValid;
        }

    }
}

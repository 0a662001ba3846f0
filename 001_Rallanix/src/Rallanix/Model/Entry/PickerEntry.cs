/*
 * Picker form field whose selected option replaces the base string value, and setting it notifies
 * both ElementChanged subscribers and property bindings. Subscriptions are tracked in a list so
 * RemoveAllEvents can detach them all at once. Validate decides required-field validity from
 * whether an option is selected. PreRequiredField and RequiredAnotherField are plain notifying
 * properties.
 */
using System;
using System.Collections.Generic;
using Rallanix.Extensions;

namespace Rallanix.Model.Entry
{
    public class PickerEntry : BaseEntry
    {
        public RangeObservableCollection<IPickerObjectSelected> Options { get; set; } = new RangeObservableCollection<IPickerObjectSelected>();

        private IPickerObjectSelected _value;
        /// <summary>
        /// Hides the base Value. Assigning it, even the same option again, raises ElementChanged
        /// with null args before PropertyChanged.
        /// </summary>
        public new IPickerObjectSelected Value
        {
            get => _value;
            set
            {
                _value = value;
                _elementChanged?.Invoke(this, null);
                OnPropertyChanged("Value");
            }
        }

        private string preRequiredField;
        public string PreRequiredField
        {
            get => preRequiredField;
            set
            {
                preRequiredField = value;
                OnPropertyChanged("PreRequiredField");
            }
        }

        private bool requiredAnotherField = false;
        public bool RequiredAnotherField
        {
            get => requiredAnotherField;
            set
            {
                requiredAnotherField = value;
                OnPropertyChanged("RequiredAnotherField");
            }
        }

        private event EventHandler _elementChanged;
        /// <summary>
        /// Each handler is also recorded in delegates so RemoveAllEvents can detach it. A handler
        /// added twice is recorded twice, and each remove drops one copy.
        /// </summary>
        public new event EventHandler ElementChanged
        {
            add
            {
                _elementChanged += value;
                delegates.Add(value);
            }
            remove
            {
                _elementChanged -= value;
                delegates.Remove(value);
            }
        }

        /// <summary>
        /// Remove all events delegates
        /// </summary>
        public void RemoveAllEvents()
        {
            foreach (EventHandler delegat in delegates)
            {
                _elementChanged -= delegat;
            }

            delegates.Clear();
        }

        public bool Validate()
        {
            // Valid when the field isn't required or an option is selected; ShowRequired is set to
            // the opposite.
            this.IsValid = !Required || Value != null;
            this.ShowRequired = !IsValid;

            return IsValid;
        }

        private List<EventHandler> delegates = new List<EventHandler>();

        public PickerEntry() : base() { }
    }
}

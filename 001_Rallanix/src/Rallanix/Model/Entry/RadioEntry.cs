/*
 * Radio-button form field that stores the chosen option's string in the base Value. Bindings call
 * ChangeValueCommand, which sets Value and then raises ElementChanged. Subscribers are tracked so
 * RemoveAllEvents can detach them all, and each RadioOption reports whether it matches a given
 * value.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;
using System.Collections.Generic;

namespace Rallanix.Model.Entry
{
    public class RadioEntry : BaseEntry
    {
        public List<RadioOption> Options { get; set; } = new List<RadioOption>();

        public bool Validate()
        {
            // A required field fails on null, empty or whitespace-only text such as "  ".
            this.IsValid = !Required || (Value != null && Value.Trim() != "");
            this.ShowRequired = !IsValid;

            return IsValid;
        }

        public ICommand ChangeValueCommand { get; }
        public void ChangeValue(string v)
        {
            Value = v;
            _elementChanged?.Invoke(this, null);
        }

        private event EventHandler _elementChanged;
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

        public class RadioOption
        {
            public string Label { get; set; }

            /// <summary>
            /// Plain string equality: an option with Value "A" is checked only when passed "A", not
            /// "a".
            /// </summary>
            public bool IsChecked(string value)
            {
                return value == this.Value;
            }

            public string Value { get; set; }
        }

        private List<EventHandler> delegates = new List<EventHandler>();

        public RadioEntry() : base()
        {
            // The command passes its string parameter straight to ChangeValue.
            this.ChangeValueCommand = new Command<string>(v => ChangeValue(v));
        }
    }
}

/*
 * Time field whose TimeSpan Value hides the base Value and notifies bindings; Validate always
 * passes.
 */
using System;

namespace Rallanix.Model.Entry
{
    public class TimeEntry : BaseEntry
    {
        private TimeSpan _value;
        public new TimeSpan Value { get => _value; set { _value = value; OnPropertyChanged("Value"); } }

        public TimeEntry() : base() { }

        public bool Validate() { return true; }
    }
}

/*
 * A field holding a nullable DateTime that hides the inherited string Value. It starts at the
 * current time, so a new entry already passes the required check.
 */
using Rallanix.Resx;
using System;

namespace Rallanix.Model.Entry
{
    public class DateEntry : BaseEntry
    {
        private DateTime? _value = DateTime.Now;
        public DateEntry()
        {

        }

        new public DateTime? Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        new public bool Validate()
        {
            IsValid = !Required || Value.HasValue;
            Message = AppResources.RequiredMessage;
            ShowRequired = !IsValid;
            // Returns !ShowRequired, which always equals IsValid at this point.
            return !ShowRequired;
        }


    }
}

/*
 * Validates a phone number by its digits. The constructor sets an eight-position Mask, Validate
 * strips every non-digit from Value, and the result must be exactly 8 digits.
 */
using Rallanix.Common;
using Rallanix.Resx;
using System;
using System.Linq;

namespace Rallanix.Model.Entry
{
    public class PhoneEntry : BaseEntry
    {

        public PhoneEntry()
        {
            Mask = "XXXXXXXX";
        }

        new public bool Validate()
        {

            ShowRequired = false;
            // Mask separators are dropped, and null becomes "", so a null or separator-only value
            // counts as blank.
            string clean = Value != null ? string.Join("", Value.ToCharArray().Where(System.Char.IsDigit)) : "";
            if (!Required)
            {
                if (clean == "")
                {
                    IsValid = true;
                    ShowRequired = false;
                    return true;
                }

            } else
            {
                if (clean == "")
                {
                    IsValid = false;
                    Message = AppResources.RequiredMessage;
                    ShowRequired = true;
                    return false;
                }

            }
            IsValid = Utilities.IsNumber(clean);
            if (!IsValid)
            {
                Message = AppResources.IvalidValueMessage;
            }
            // Example: "5555-1234" cleans to "55551234", length 8, valid. "555-123" cleans to 6
            // digits and gets InvalidPhoneMessage.
            IsValid = clean.Length == 8;
            if (!IsValid)
            {
                Message = AppResources.InvalidPhoneMessage;
            }
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}

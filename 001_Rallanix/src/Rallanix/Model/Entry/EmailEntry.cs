/*
 * Validates an email field. Blank input passes or fails by Required; otherwise
 * Utilities.IsValidEmail decides and sets the invalid-email message on failure.
 */
using Rallanix.Common;
using Rallanix.Resx;
using System;

namespace Rallanix.Model.Entry
{
    public class EmailEntry : BaseEntry
    {
        public EmailEntry()
        {

        }
        new public bool Validate()
        {
            ShowRequired = false;
            if (!Required)
            {
                if ((Value == null || Value.Trim() == ""))
                {
                    IsValid = true;
                    ShowRequired = false;
                    return true;
                }

            } else
            {
                if (Value == null || Value.Trim() == "")
                {
                    Message = AppResources.RequiredMessage;
                    IsValid = false;
                    ShowRequired = true;
                    return false;
                }
            }
            // Value cannot be null or blank here, since blank input returned above. Message keeps
            // its earlier text when the address is valid.
            IsValid = Utilities.IsValidEmail(Value != null ? Value : "");
            if (!IsValid)
            {
                Message = AppResources.InvalidEmailMessage;
            }
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}

/*
 * Validates a numeric field. Blank input passes or fails by Required, and any other text must
 * satisfy Utilities.IsNumber, with AppResources.OnlyNumber as the error text.
 */
using Rallanix.Common;
using Rallanix.Resx;
using System;

namespace Rallanix.Model.Entry
{
    public class NumberEntry : BaseEntry
    {

        public NumberEntry()
        {

        }

        new public bool Validate()
        {

            if (!Required)
            {
                if (Value == null || Value.Trim() == "")
                {
                    IsValid = true;
                    ShowRequired = false;
                    return true;
                }

            }
            else
            {
                if (Value == null || Value.Trim() == "")
                {
                    Message = AppResources.RequiredMessage;
                    IsValid = false;
                    ShowRequired = true;
                    return false;
                }

            }
            // Value is not blank here. Message keeps its earlier text when the check passes, and
            // ShowRequired follows the result.
            IsValid = Utilities.IsNumber(Value);
            if (!IsValid)
            {
                Message = AppResources.OnlyNumber;
            }
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}

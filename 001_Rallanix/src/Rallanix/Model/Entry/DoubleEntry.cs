/*
 * Validates a decimal number field. Blank input passes or fails by Required, and any other text
 * must parse as a double.
 */
using Rallanix.Common;
using Rallanix.Resx;
using System;
using Xamarin.Forms;

namespace Rallanix.Model.Entry
{
    public class DoubleEntry : BaseEntry
    {
        public DoubleEntry()
        {

        }

        new public bool Validate()
        {

            if (!Required)
            {
                // Whitespace-only text counts as blank here and in the required branch.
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

            double number;
            // Double.TryParse without a format provider uses the current culture, so whether "3,5"
            // or "3.5" parses depends on the device locale.
            if (Double.TryParse(Value, out number))
            {
                IsValid = true;
            } else
            {
                IsValid = false;
                Message = AppResources.IvalidValueMessage;
            }
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}

/*
 * Checks a login password only for presence. Blank input passes or fails by Required, and any
 * non-blank value is valid, with no length or character rules.
 */
using Rallanix.Common;
using Rallanix.Resx;
using System;

namespace Rallanix.Model.Entry
{
    public class PasswordLoginEntry : BaseEntry
    {
        public PasswordLoginEntry()
        {

        }

        new public bool Validate()
        {

            ShowRequired = false;
            if (!Required)
            {
                if (Value == null || Value.Trim() == "")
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
            // Any non-blank text reaches this point and is valid, so ShowRequired ends false.
            IsValid = true;
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}

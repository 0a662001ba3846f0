/*
 * Validates a new password. Blank input passes or fails by Required; otherwise the value needs at
 * least 8 characters, a digit, an uppercase letter and a lowercase letter. Each missing rule
 * contributes its own resource text, and all of them are appended to the PasswordCondition text in
 * one Message.
 */
using Rallanix.Resx;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rallanix.Model.Entry
{
    public class PasswordEntry : BaseEntry
    {
        public PasswordEntry()
        {

        }

        new public bool Validate()
        {
            ShowRequired = false;
            // IsValid starts true and is set false only by the rule checks further down.
            IsValid = true;

            if (!Required)
            {
                if (Value == null || Value.Trim() == "")
                {
                    ShowRequired = false;
                    return true;
                }

            }
            else
            {
                if (Value == null || Value.Trim() == "")
                {
                    Message = AppResources.RequiredMessage;
                    ShowRequired = true;
                    return false;
                }
            }
            Message = AppResources.PasswordCondition;
            List<string> errors = new List<string>();
            // Length counts every character, including spaces.
            if (Value.Length < 8)
            {
                errors.Add(AppResources.Required8);
            }
            if (!Value.Any(Char.IsDigit))
            {
                errors.Add(AppResources.RequiredNumber);
            }
            if (!Value.Any(Char.IsUpper))
            {
                errors.Add(AppResources.RequiredUpper);
            }
            if (!Value.Any(Char.IsLower))
            {
                errors.Add(AppResources.RequiredLower);
            }

            if (errors.Count > 0)
            {
                IsValid = false;
                // Example: "abc" misses the length, digit and uppercase rules, so Message is
                // PasswordCondition directly followed by the Required8, RequiredNumber and
                // RequiredUpper texts joined with ", ". "Passw0rd" meets all four rules.
                Message += String.Join(", ", errors);
            }
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}

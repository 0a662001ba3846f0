/*
 * Validates identity document input. An empty value passes or fails by Required; any other value
 * is valid unless Type is NICARAGUA_DOCUMENT, which adds a format check. CleanValue gives only the
 * digits of Value whenever a Mask is set.
 */
using Rallanix.Common;
using Rallanix.Resx;
using System.Linq;
using System.Text.RegularExpressions;

namespace Rallanix.Model.Entry
{
    public class DocumentEntry : BaseEntry
    {
        public enum DocumentType
        {
            NONE,
            ARGENTINA_DOCUMENT,
            COLOMBIA_DOCUMENT,
            NICARAGUA_DOCUMENT,
            CARD_OR_ID_PAYER,
            NATIONAL_IDENTITY_CARD,
            RESIDENT_ID,
            LEGAL_CERTIFICATE,
            PAYER_ID
        }   

        /// <summary>
        /// Only NICARAGUA_DOCUMENT changes what Validate checks; every other type accepts any
        /// non-empty value.
        /// </summary>
        public DocumentType Type { get; set; }

        public DocumentEntry()
        {
        }

        public string ValidateMessage { get; set; }

        public string CleanValue
        {
            get
            {
                // Example: with a mask set, "123-456.7" becomes "1234567"; with no mask, Value
                // comes back unchanged, including null.
                if (Mask != null && Value != null)
                    return string.Join("", Value.ToCharArray().Where(System.Char.IsDigit));

                return Value;
            }
        }

        new public bool Validate()
        {


            ShowRequired = false;

            if (!Required)
            {
                if (string.IsNullOrEmpty(Value))
                {
                    IsValid = true;
                    ShowRequired = false;
                    return true;
                }

            } else
            {
                // string.IsNullOrEmpty lets whitespace-only text through to the checks below,
                // unlike the Trim-based blank checks in the sibling entries.
                if (string.IsNullOrEmpty(Value))
                {
                    Message = AppResources.RequiredMessage;
                    IsValid = false;
                    ShowRequired = true;
                    return false;
                }
            }
            IsValid = true;

            if (Type == DocumentType.NICARAGUA_DOCUMENT)
            {

                    Regex regex = new Regex("^[0-9]{13}[A-z]$");
                    var match = regex.Match(Value);

                    // Accepted forms: 13 digits followed by one character from the A-z class (14
                    // in all), or a 7-character value that Utilities.IsNumber accepts.
                    IsValid &= match.Success || (Utilities.IsNumber(Value) && Value.Length == 7);
                    // Message is set for this type whether or not the check passed; ShowRequired
                    // below carries the outcome.
                    Message = "La cedula debe tener 14 digitos. 13 números, seguidos de una letra.\nEl ID Pagador debe tener una longitud de 7 dígitos";
                    
            }

            ShowRequired = !IsValid;
            return IsValid;
        }

        private bool ValidateCardOrPayment(string value)
        {
            return value.Length == 9 || value.Length == 14 || value.Length == 17;
        }
    }
}

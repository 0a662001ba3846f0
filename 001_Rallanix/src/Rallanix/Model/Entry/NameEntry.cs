/*
 * Validates a name field. It runs the base required check first, then allows only ASCII letters,
 * spaces, ñ/Ñ and the accented vowels listed in the regex.
 */
using System.Text.RegularExpressions;

namespace Rallanix.Model.Entry
{
    public class NameEntry : BaseEntry
    {
        public NameEntry()
        {
        }

        new public bool Validate()
        {

            IsValid = base.Validate();
            if (!IsValid)
                return false;

            // Reached with empty text only for an optional field. An optional "   " still goes to
            // the regex and passes, because spaces are allowed.
            if (Value == null || Value == "")
                return true;
            Regex regex = new Regex("^[a-zA-Z ñÑáÁéÉíÍóÓúÚ]+$");
            var match = regex.Match(Value);
            IsValid = match.Success;
            if (!IsValid)
                Message = "Sólo puede ingresar letras y espacio";
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}

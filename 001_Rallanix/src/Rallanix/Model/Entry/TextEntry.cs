/*
 * Text field that, once the base checks pass, accepts only letters, spaces, ñ and accented vowels.
 */
using System.Text.RegularExpressions;

namespace Rallanix.Model.Entry
{
    public class TextEntry : BaseEntry
    {
        public TextEntry() : base() { }

        public bool Validate()
        {
            this.IsValid = base.Validate();
            if (!IsValid) return false;

            // Null or empty text is accepted without the letter check.
            if (this.Value == null || this.Value == "") return true;

            Regex regex = new Regex(@"^[a-zA-Z ñÑáÁéÉíÍóÓúÚ]+$");
            Match match = regex.Match(this.Value);
            this.IsValid = match.Success;

            if (!IsValid) Message = "Sólo puede ingresar letras y espacio";

            this.ShowRequired = !IsValid;

            return IsValid;
        }
    }
}

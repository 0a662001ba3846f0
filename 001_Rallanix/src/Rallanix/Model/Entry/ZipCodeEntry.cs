/*
 * Postal code field that requires exactly five digits once the base checks pass and text is
 * present.
 */
namespace Rallanix.Model.Entry
{
    public class ZipCodeEntry : BaseEntry
    {
        public ZipCodeEntry() : base()
        {
        }

        public bool Validate()
        {
            this.IsValid = base.Validate();
            // A base failure or blank text ends here, skipping the digit check.
            if (!IsValid || Value == null || Value.Trim() == "") return IsValid;

            int _length = 5;

            this.IsValid = Common.Utilities.IsNumber(this.Value) && this.Value.Length == _length;
            this.Message = $"Ingrese un número de {_length} dígitos";

            this.ShowRequired = !IsValid;

            return IsValid;
        }
    }
}

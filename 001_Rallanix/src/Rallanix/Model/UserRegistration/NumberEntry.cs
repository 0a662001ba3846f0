/*
 * Numeric entry for registration forms with Show and IsReadOnly flags; the constructor stores both
 * and copies isMandatory into the inherited Required.
 */
namespace Rallanix.Model.UserRegistration
{
    public class NumberEntry : Model.Entry.NumberEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public NumberEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

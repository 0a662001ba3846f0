/*
 * Phone entry with Show and IsReadOnly flags; the constructor also sets the inherited Required
 * from isMandatory.
 */
namespace Rallanix.Model.UserRegistration
{
    public class PhoneEntry : Model.Entry.PhoneEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public PhoneEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

/*
 * Password entry extended with Show and IsReadOnly flags; at construction isMandatory becomes the
 * inherited Required flag, alongside the other two.
 */
namespace Rallanix.Model.UserRegistration
{
    public class PasswordEntry : Model.Entry.PasswordEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public PasswordEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

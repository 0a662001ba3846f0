/*
 * Email entry with added Show and IsReadOnly flags; the constructor also maps isMandatory onto the
 * inherited Required.
 */
namespace Rallanix.Model.UserRegistration
{
    public class EmailEntry : Model.Entry.EmailEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public EmailEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

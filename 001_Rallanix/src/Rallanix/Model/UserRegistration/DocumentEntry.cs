/*
 * Document entry for registration with Show and IsReadOnly flags; the constructor stores both and
 * turns isMandatory into the inherited Required.
 */
namespace Rallanix.Model.UserRegistration
{
    public class DocumentEntry : Model.Entry.DocumentEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public DocumentEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

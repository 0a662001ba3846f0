/*
 * Base entry plus Show and IsReadOnly flags; the constructor stores both and maps isMandatory onto
 * the inherited Required flag.
 */
namespace Rallanix.Model.UserRegistration
{
    public class BasicEntry : Entry.BaseEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public BasicEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

/*
 * Text entry with Show and IsReadOnly flags; isMandatory is stored in the inherited Required flag
 * when constructed.
 */
namespace Rallanix.Model.UserRegistration
{
    public class TextEntry : Model.Entry.TextEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public TextEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

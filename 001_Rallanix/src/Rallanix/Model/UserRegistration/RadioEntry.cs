/*
 * Radio entry carrying Show and IsReadOnly flags; the constructor sets them and copies isMandatory
 * into the inherited Required.
 */
namespace Rallanix.Model.UserRegistration
{
    public class RadioEntry : Model.Entry.RadioEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public RadioEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

/*
 * Picker entry with Show and IsReadOnly flags for registration forms; the constructor stores both
 * and maps isMandatory onto the inherited Required.
 */
namespace Rallanix.Model.UserRegistration
{
    public class PickerEntry : Model.Entry.PickerEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public PickerEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

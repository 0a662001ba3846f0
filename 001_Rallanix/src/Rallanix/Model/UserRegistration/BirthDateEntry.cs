/*
 * Adds Show and IsReadOnly flags to the shared birth-date entry, and the constructor copies
 * isMandatory into the inherited Required.
 */
namespace Rallanix.Model.UserRegistration
{
    public class BirthDateEntry : Model.Entry.BirthDateEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public BirthDateEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

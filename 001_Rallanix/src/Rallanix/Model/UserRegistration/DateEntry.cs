/*
 * Extends the shared date entry with Show and IsReadOnly flags; isMandatory sets the inherited
 * Required flag at construction.
 */
namespace Rallanix.Model.UserRegistration
{
    public class DateEntry : Model.Entry.DateEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public DateEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

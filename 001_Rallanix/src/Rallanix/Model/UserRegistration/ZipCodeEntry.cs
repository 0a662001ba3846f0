/*
 * Zip code entry extended with Show and IsReadOnly flags; the constructor stores both and turns
 * isMandatory into the inherited Required.
 */
namespace Rallanix.Model.UserRegistration
{
    public class ZipCodeEntry : Model.Entry.ZipCodeEntry
    {
        public bool Show { get; set; }
        public bool IsReadOnly { get; set; }
        public ZipCodeEntry(bool show, bool isReadOnly, bool isMandatory)
        {
            Show = show;
            IsReadOnly = isReadOnly;
            Required = isMandatory;
        }
    }
}

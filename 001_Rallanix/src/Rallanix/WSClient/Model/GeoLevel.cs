/*
 * Exposes a geographic level's Id through GetSelectedId and its Name as PickerDescription, and
 * GetSelectedCode returns an empty string, matching Country.
 */
using Rallanix.Model.Entry;

namespace Rallanix.WSClient.Model
{
    public class GeoLevel : IPickerObjectSelected
    {
        public long Id { get; set; }
        public string Name { get; set; }

        public long GetSelectedId()
        {
            return this.Id;
        }

        public string PickerDescription
        {
            get { return this.Name; }
        }

        public string GetSelectedCode()
        {
            return string.Empty;
        }
    }
}

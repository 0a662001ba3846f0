/*
 * Exposes a country's Id through GetSelectedId and its Name as PickerDescription for
 * IPickerObjectSelected, while GetSelectedCode returns an empty string whatever the state.
 */
using Rallanix.Model.Entry;

namespace Rallanix.WSClient.Model
{
    public class Country : IPickerObjectSelected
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

/*
 * Brand entry for a picker: the picker shows Description, a selection yields Id, and the selected
 * code is always an empty string.
 */
using Rallanix.Model.Entry;
using Rallanix.WSClient.Model;
using System;

namespace Rallanix.Model.PrizeCatalog
{
    public class MobileBrand : IPickerObjectSelected
    {
        public long Id { get; set; }
        public String Description { get; set; }

        public string PickerDescription { get => Description; }

        public long GetSelectedId() => Id;
        public string GetSelectedCode() => string.Empty;
    }
}

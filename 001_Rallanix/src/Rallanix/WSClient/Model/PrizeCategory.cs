/*
 * Prize category that can be shown in a picker. It returns Id as the selected ID, Description as
 * the picker text and an empty code. Flags holds two booleans.
 */
using Rallanix.Model.Entry;

namespace Rallanix.WSClient.Model
{
    public class PrizeCategory : IPickerObjectSelected
    {
        public long Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Kept as a plain long, with no link to another instance.
        /// </summary>
        public long IdFather { get; set; }
        public int Order { get; set; }
        public string ImageFile { get; set; }
        public PrizeCategoryFlag Flags { get; set; }

        public long GetSelectedId() => Id;
        public string PickerDescription => Description;
        /// <summary>
        /// Always returns an empty string, because categories have no code for the picker.
        /// </summary>
        public string GetSelectedCode() => string.Empty;
    }

    public class PrizeCategoryFlag
    {
        public bool Enabled { get; set; }
        public bool OutstandingPrizeCategory { get; set; }
    }
}

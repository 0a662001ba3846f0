/*
 * A catalog entry that a picker can show and select: the picker reads Id as the selected id and
 * Description as the label.
 */
using System;
using Rallanix.Model.Entry;

namespace Rallanix.WSClient.Model
{
    public class Catalog : IPickerObjectSelected
    {
		public Catalog() {}

		public long Id { get; set; }
		public string Description { get; set; }
        public CatalogFlag Flags { get; set; }

        public long GetSelectedId() => Id;
        public string PickerDescription { get => Description; }
        /// <summary>
        /// Catalog entries give the picker no code, so this always returns String.Empty.
        /// </summary>
        public string GetSelectedCode() => String.Empty;

    }
    public class CatalogFlag
    {
        public bool Enable { get; set; }
        public bool Validate { get; set; }
        public CatalogFlag()
        {
        }
    }
}

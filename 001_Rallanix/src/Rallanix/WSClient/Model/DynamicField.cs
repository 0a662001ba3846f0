/*
 * Describes a configurable extra field through its flags, display order, selectable options and
 * data type. Option exposes its Id and Value through IPickerObjectSelected, in the same way as
 * Country and GeoLevel.
 */
using Rallanix.Model.Entry;
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class DynamicField
    {
        public long Id { get; set; }
        public long CampaignId { get; set; }
        public string Name { get; set; }
        public Flags Flags { get; set; }
        public short Order { get; set; }
        /// <summary>
        /// Options has no initializer and is null until assigned.
        /// </summary>
        public List<Option> Options { get; set; }
        public int Representation { get; set; }
        public Type Type { get; set; }
    }

    public class Flags
    {
        public int FlagsID { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsVisible { get; set; }
        public bool ChargePoints { get; set; }
    }

    public class Option : IPickerObjectSelected
    {
        public long Id { get; set; }
        public string Value { get; set; }

        public bool UseDefaultValue { get; set; }

        public string PickerDescription
        {
            get { return this.Value; }
        }

        public long GetSelectedId()
        {
            return this.Id;
        }

        public string GetSelectedCode() 
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Within this namespace the name Type binds to this class rather than System.Type, because
    /// members of the enclosing namespace are found before using directives.
    /// </summary>
    public class Type
    {
        public long Id { get; set; }
        public short DataType { get; set; }
        public int Length { get; set; }
    }
}

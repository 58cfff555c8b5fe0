/*
 * Describes one instance property. It is either built with defaults (visible, empty Id and format
 * string, no derived Ids) or read from its serialization record, where optional fields fall back
 * to None, visible or an empty list.
 */
using Melvitia.Server.Core.Configuration.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Server.Core.Configuration
{
    internal sealed class Property : IProperty
    {
        public Property()
        {
            this.IsVisible = true;
            this.Id = string.Empty;
            this.FormatString = string.Empty;
            this.DerivedPropertyIds = Enumerable.Empty<string>();
        }

        internal Property(DataSourceInstanceAdminProperty configProperty)
        {
            Id = configProperty.SystemName;

            // A record without a value data type is rejected, so every property read from
            // configuration carries one.
            if (!configProperty.ValueDataTypeSpecified)
            {
                throw new ArgumentOutOfRangeException("configProperty");
            }

            // Converts by member name, so each name in the serialization enum must also exist in
            // PropertyDataType, or Enum.Parse throws ArgumentException.
            ValueDataType =
                (PropertyDataType)
                    Enum.Parse(typeof(PropertyDataType), configProperty.ValueDataType.ToString());

            DisplayDataType =
                configProperty.DisplayDataTypeSpecified
                    ? (PropertyDataType)
                            Enum.Parse(typeof(PropertyDataType), configProperty.DisplayDataType.ToString())
                    : PropertyDataType.None;

            FormatString = configProperty.FormatString;
            // Visibility is written only when it is false, so a missing flag means visible.
            IsVisible = !configProperty.IsVisibleSpecified || configProperty.IsVisible;
            DerivedPropertyIds = configProperty.DerivedPropertyIds == null ? Enumerable.Empty<string>() : configProperty.DerivedPropertyIds;
                
        }

        public string Id { get; set; }

        public PropertyDataType ValueDataType { get; set; }

        public PropertyDataType DisplayDataType { get; set; }

        public string FormatString { get; set; }

        public bool IsVisible { get; set; }

        public IEnumerable<string> DerivedPropertyIds { get; set; }
    }
}

/*
 * Holds one property's value for a relative path in a data source, keyed by the source Guid and a
 * property definition id. An optional DisplayValue overrides Value for display. KnownType lets the
 * serializer accept ImageInfo instances in the object-typed members. Every constructor chains to
 * the four-argument one.
 */
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    [KnownType(typeof (ImageInfo))]
    internal class PropertyValue
    {
        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value)
        {
            DataSourceId = dataSourceId;
            RelativePath = relativePath;
            PropertyDefinitionId = propertyDefinitionId;
            Value = value;
            // Null means no display override.
            DisplayValue = null;
        }

        public PropertyValue(Guid dataSourceId, string relativePath, string propertyDefinitionId, object value, object displayValueOverride)
            : this(dataSourceId, relativePath, propertyDefinitionId, value)
        {
            DisplayValue = displayValueOverride;
        }

        public PropertyValue(Core.Service.DesktopConnectorService.vtip.PropertyValue source)
            : this(source.DataSourceId, source.RelativePath, source.PropertyDefinitionId, source.Value, source.DisplayValue)
        {
        }

        private string StrDisplayValue => DisplayValue?.ToString();
        private string StrValue => Value?.ToString();

        public override string ToString()
        {
            // Prefers the display text, then the value text, then the type name. For example,
            // Value 42 with no DisplayValue yields "42", and with both null the base type name
            // comes back.
            return StrDisplayValue ?? StrValue ?? base.ToString();
        }

        [DataMember]
        public Guid DataSourceId { get; private set; }

        [DataMember]
        public string RelativePath { get; private set; }

        [DataMember]
        public string PropertyDefinitionId { get; private set; }

        [DataMember]
        public object Value { get; private set; }

        [DataMember]
        public object DisplayValue { get; private set; }
    }
}

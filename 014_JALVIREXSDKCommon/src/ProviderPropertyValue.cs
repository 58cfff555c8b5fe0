/*
 * Wraps a value string together with how it was found: through a known ProviderProperty, as an ad
 * hoc value with no descriptor, or not found at all. Exists is true only in the first two cases.
 * The typed getters return null, false or 0 when the value does not exist or does not parse.
 */
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// A provider property value.
    /// </summary>
    public sealed class ProviderPropertyValue : IProviderPropertyValue
    {
        /// <summary>
        /// The public constructors all funnel into this one and decide the ad hoc flag, which
        /// cannot be set from outside.
        /// </summary>
        private ProviderPropertyValue(ProviderProperty property, string value, bool isAdhocProperty)
        {
            Property = property;
            PropertyValue = value;
            IsAdhocProperty = isAdhocProperty;
        }

        /// <summary>
        /// The name argument is ignored; the result has no property and is not ad hoc, so Exists is
        /// false.
        /// </summary>
        [System.Obsolete]
        public ProviderPropertyValue(string name, string value) : this(property: null, value, isAdhocProperty: false) { }

        /// <summary>
        /// Passing a null property here also gives Exists false, which is how GetProperty
        /// represents an unknown name.
        /// </summary>
        public ProviderPropertyValue(ProviderProperty property, string value) :
            this(property, value, isAdhocProperty: false)
        {
        }

        /// <summary>
        /// Marks the value as ad hoc, so Exists is true even without a descriptor; GetProperty uses
        /// this for names found only in the instance dictionary.
        /// </summary>
        public ProviderPropertyValue(string value) :
             this(property: null, value, isAdhocProperty: true)
        {
        }

        public ProviderProperty Property { get; }

        ISdkProviderProperty IProviderPropertyValue.Property => Property;

        public bool IsProviderProperty => !(Property is null);

        public bool IsAdhocProperty { get; }

        public bool Exists => IsProviderProperty || IsAdhocProperty;

        private string PropertyValue { get; }

        public string GetValueAsString()
        {
            if (!Exists)
            {
                return null;
            }

            return PropertyValue;
        }

        private bool? GetValueAsNullableBool()
        {
            // For example, "True" or "true" parse to true because bool.TryParse ignores case,
            // while "yes" fails and yields null, which GetValueAsBool turns into false.
            if (!Exists || !bool.TryParse(PropertyValue, out bool boolValue))
            {
                return null;
            }

            return boolValue;
        }

        public bool GetValueAsBool() => GetValueAsNullableBool() ?? default;

        private int? GetValueAsNullableInt()
        {
            // For example, "12" gives 12, while "1.5" or an empty string fails to parse and yields
            // null, which GetValueAsInt turns into 0.
            if (!Exists || !int.TryParse(PropertyValue, out int intValue))
            {
                return null;
            }

            return intValue;
        }

        public int GetValueAsInt() => GetValueAsNullableInt() ?? default;
    }
}

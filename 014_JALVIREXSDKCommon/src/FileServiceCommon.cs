/*
 * Keeps the current provider property manager and exposes it through the factory interface.
 * SetProperties replaces the manager with a new one built from converted add-in properties and
 * their values. UpdateProperties hands the converted properties to the existing manager and does
 * nothing when the property list is null. Conversion copies each add-in property's fields,
 * including its result settings, into the SDK's own types.
 */
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.SDK.Common
{
    public sealed class FileServiceCommon : IFileServiceCommon
    {
        public IProviderPropertyManagerFactory ProviderPropertyManagerFactory => _providerPropsMgr;

        /// <summary>
        /// Starts out as an empty manager, so the factory property is usable before SetProperties
        /// is ever called.
        /// </summary>
        private ProviderPropertyManager _providerPropsMgr = new ProviderPropertyManager();

        public void SetProperties(IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> properties, IEnumerable<string> values)
        {
            var convertedProperties = ConvertProperties(properties);
            _providerPropsMgr = new ProviderPropertyManager(convertedProperties, values);
        }

        public void UpdateProperties(IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> properties, IEnumerable<string> values)
        {
            if (null == properties)
            {
                return;
            }

            var convertedProperties = ConvertProperties(properties);
            _providerPropsMgr.UpdateProperties(convertedProperties, values);
        }

        private IEnumerable<ProviderProperty> ConvertProperties(IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> properties)
        {
            if (null == properties)
            {
                return Enumerable.Empty<ProviderProperty>();
            }

            // ToList converts each property once, before the manager receives the collection.
            return properties.Select(ConvertProperty).ToList();
        }

        private ProviderProperty ConvertProperty(JALVIREX.AddIns.Contracts.IProviderProperty property)
        {
            var resultConfig = new ProviderPropertyResult(property.ResultPropertyName, property.ResultDataType, property.ResultIsGlobal);

            return new ProviderProperty(property.Name, property.Id, property.DataType, property.Description, property.IsPublic, property.ReadOnly, property.DefaultValue, resultConfig);

        }

    }
}

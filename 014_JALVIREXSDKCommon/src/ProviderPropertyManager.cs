using JALVIREX.AddIns.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// Utility class to keep track of matching providers properties to provider property value strings
    /// </summary>
    public class ProviderPropertyManager : JALVIREX.Providers.Contracts.SDK.IProviderPropertyManagerFactory
    {
        // PropertiesAndValues
        // only stores known providerProperties and not addhoc/custom provider properties
        // dictionary of propertyName, providerProperty
        private readonly ConcurrentDictionary<string, ProviderProperty> m_propName_to_providerProp = new(StringComparer.InvariantCultureIgnoreCase);

        // PropertyValues
        // already in memory properties name and values
        // - for known providerProperties and any addhoc/custom provider properties
        // dictionary of propertyName, valueAsString
        private readonly ConcurrentDictionary<string, string> m_propName_to_value = new(StringComparer.InvariantCultureIgnoreCase);

        public ProviderPropertyManager()
        {
        }

        /// <summary>
        /// Properties and values pair up by position; the first property takes the first value, and
        /// so on.
        /// </summary>
        public ProviderPropertyManager(IEnumerable<ProviderProperty> properties, IEnumerable<string> values)
        {
            if (properties is null)
            {
                throw new ArgumentNullException(nameof(properties));
            }
            if (values is null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // Both sequences are counted before zipping, because Zip would otherwise silently drop
            // the surplus of the longer one.
            int propertiesCount = properties.Count();
            int valuesCount = values.Count();
            if (propertiesCount != valuesCount)
            {
                throw new ArgumentException(string.Format(Resource.ProvPropMgrMustBeSameLengthEx, nameof(ProviderPropertyManager), nameof(properties), nameof(values)));
            }

            var zippedPropsAndValues = properties.Zip(values, (p, v) => (p, v));
            foreach (var (p, v) in zippedPropsAndValues)
            {
                // A later entry with the same name, ignoring case, replaces an earlier one in both
                // maps.
                m_propName_to_providerProp[p.Name] = p;
                m_propName_to_value[p.Name] = v;
            }
        }

        [Obsolete]
        public ProviderPropertyManager(ProviderProperty[] properties, IList<string> values) : this(properties, (IEnumerable<string>)values) { }

        /// <summary>
        /// Changes values only for names already known; unknown names are skipped and no new
        /// entries are added.
        /// </summary>
        public bool UpdateProperties(IEnumerable<ProviderProperty> properties, IEnumerable<string> values)
        {
            if (properties is null)
            {
                throw new ArgumentNullException(nameof(properties));
            }
            if (values is null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // Same length rule as the constructor, so a mismatch throws before any value changes.
            int propertiesCount = properties.Count();
            int valuesCount = values.Count();
            if (propertiesCount != valuesCount)
            {
                throw new ArgumentException(string.Format(Resource.ProvPropMgrMustBeSameLengthEx, nameof(ProviderPropertyManager), nameof(properties), nameof(values)));
            }

            bool allPropsUpdated = true;
            var zippedPropsAndValues = properties.Zip(values, (p, v) => (p, v));
            foreach (var (p, v) in zippedPropsAndValues)
            {
                // The check and the assignment are separate steps on a concurrent map, so another
                // thread can act between them.
                if (m_propName_to_value.ContainsKey(p.Name))
                {
                    m_propName_to_value[p.Name] = v;
                }
                else
                {
                    // Keeps going through the remaining pairs; one unknown name does not stop the
                    // rest from being applied.
                    allPropsUpdated = false;
                }
            }

            return allPropsUpdated;
        }

        [Obsolete]
        public bool UpdateProperties(ProviderProperty[] properties, IList<string> values) => UpdateProperties((IEnumerable<ProviderProperty>)properties, (IEnumerable<string>)values);

        /// <summary>
        /// Find and get any provider property value assoicated with the given propName
        /// </summary>
        /// <param name="propName"></param>
        /// <param name="providerProp">The found Provider Propery, null if no matching property found.</param>
        /// <returns>The value of the matching value associated with the property</returns>
        public string GetPropertyValueAsString(string propName, out ProviderProperty providerProp)
        {
            // Both outputs stay null when the name is not a known property.
            string strOut = null;
            providerProp = null;

            //find placeholder name in property dictionary
            if (m_propName_to_providerProp.TryGetValue(propName, out var p))
            {
                providerProp = p;
                // Read with the indexer, which assumes every known property name also has an entry
                // in the value map.
                strOut = m_propName_to_value[propName];
            }

            return strOut;
        }

        /// <summary>
        /// Each instance shares this manager's known properties but has its own override map.
        /// </summary>
        public ProviderPropertyManagerInstance GetInstance(IDictionary<string, string> properties) => new(this, properties);

        public Providers.Contracts.SDK.IProviderPropertyManager CreateProviderPropertyManager(IDictionary<string, string> properties) => GetInstance(properties);
    }

    public class ProviderPropertyManagerInstance : JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager
    {
        internal ProviderPropertyManagerInstance(ProviderPropertyManager providerPropMgr, IDictionary<string, string> properties)
        {
            ProviderPropMgr = providerPropMgr;
            // A null map becomes an empty one, so lookups never need a null check.
            Properties = properties ?? new Dictionary<string, string>();
        }

        private ProviderPropertyManager ProviderPropMgr { get; }

        /// <summary>
        /// Adhoc properties configured for this provider.
        /// </summary>
        private IDictionary<string, string> Properties { get; }

        /// <summary>
        /// Find and get any provider property value assoicated with the given propName
        /// </summary>
        /// <param name="propName">The name of the provider property value being looked for.</param>
        /// <returns>The value of the matching value associated with the property</returns>
        public ProviderPropertyValue GetProperty(string propName)
        {
            // Starts from the shared value; the override map is only consulted below.
            string valAsString = ProviderPropMgr.GetPropertyValueAsString(propName, out ProviderProperty prop);
            var valOut = new ProviderPropertyValue(prop, valAsString);
            // Read-only known properties ignore overrides and always return the shared value.
            if (prop is null || !prop.ReadOnly)
            {
                // This key lookup follows the given map's own comparer, which may be
                // case-sensitive even though the shared maps are not.
                if (Properties.ContainsKey(propName))
                {
                    if (prop is null)
                    {
                        // A name known only in the override map comes back as an ad hoc value, so
                        // Exists is true.
                        valOut = new ProviderPropertyValue(Properties[propName]);
                    }
                    else
                    {
                        valOut = new ProviderPropertyValue(prop, Properties[propName]);
                    }
                }
            }

            return valOut;
        }

        /// <summary>
        /// True for known properties and for names found in the override map.
        /// </summary>
        public bool PropertyExists(string propName) => GetProperty(propName).Exists;

        #region IProviderPropertyManager Members

        JALVIREX.Providers.Contracts.SDK.IProviderPropertyValue JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager.GetProperty(string propName) => GetProperty(propName);

        #endregion IProviderPropertyManager Members
    }
}

/*
 * Wraps a list of PropertyValue entries. It starts empty, or with one PropertyValue per vtip
 * entry, and grows through AddValue or Merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts
{
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    internal class PropertyValues
    {
        public PropertyValues()
        {
            Values = new List<PropertyValue>();
        }

        public PropertyValues(Core.Service.DesktopConnectorService.vtip.PropertyValues source)
        {
            // When source or its Values is null, Values becomes null rather than an empty list.
            Values = source?.Values?.Select(v => new PropertyValue(v))?.ToList();
        }

        internal void AddValue(Guid dataSourceId, string relativePath, string propDefId, object value, object displayValueOverride)
        {
            Values.Add(new PropertyValue(dataSourceId, relativePath, propDefId, value, displayValueOverride));
        }

        /// <summary>
        /// Appends copies without removing duplicates, so merging three entries into two gives
        /// five; a null argument is ignored.
        /// </summary>
        internal void Merge(PropertyValues valuesToMerge)
        {
            if (valuesToMerge == null)
            {
                return;
            }

            foreach (var v in valuesToMerge.Values)
            {
                AddValue(v.DataSourceId, v.RelativePath, v.PropertyDefinitionId, v.Value, v.DisplayValue);
            }
        }

        [DataMember]
        public IList<PropertyValue> Values { get; private set; }
    }
}

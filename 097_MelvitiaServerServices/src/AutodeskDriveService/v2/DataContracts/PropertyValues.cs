/*
 * Collects PropertyValue entries for the v2 contract. The collection is filled either by
 * converting a vtip.PropertyValues or through AddValue, and Merge appends fresh copies of another
 * collection's entries.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts
{
    using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes a collection of <see cref="PropertyValue"/>.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/ws/DriveService/v2")]
    class PropertyValues
    {
        public PropertyValues()
        {
            // Starts with an empty list so that AddValue and Merge can append at once.
            this.Values = new List<PropertyValue>();
        }

        public PropertyValues(vtip.PropertyValues source)
        {
            // Values is null when source or source.Values is null. AddValue and Merge both
            // dereference Values, so they need a non-null list.
            this.Values = source?.Values?.Select(v => new PropertyValue(v)).ToList();
        }

        internal void AddValue(Guid dataSourceId, string relativePath, string propDefId, object value, object displayValueOverride)
        {
            this.Values.Add(new PropertyValue(dataSourceId, relativePath, propDefId, value, displayValueOverride));
        }

        internal void Merge(PropertyValues valuesToMerge)
        {
            if (valuesToMerge == null)
                return;

            // Entries are appended, not matched: an existing value for the same item and property
            // is kept and the new one is added beside it. Each appended entry is a new
            // PropertyValue built from the fields of the merged one.
            foreach (var value in valuesToMerge.Values)
            {
                this.AddValue(value.DataSourceId, value.RelativePath, value.PropertyDefinitionId, value.Value, value.DisplayValue);
            }
        }

        #region IList<PropertyValue> Values
        [DataMember]
        public IList<PropertyValue> Values { get; private set; }
        #endregion
    }
}

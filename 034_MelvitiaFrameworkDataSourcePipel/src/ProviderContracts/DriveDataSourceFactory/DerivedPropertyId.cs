using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Defines a derived property relationship.  A derived proeprty is a property that can be calculated
    /// based on another property.  It is still a fixed property and therefore participated in filtering
    /// and grouping, but has the ability to be calculated.  For example if you had a property "FullPath"
    /// you may dervie "FolderPath" and "Extension" from that proeprty.
    /// 
    /// These derived properties can be a many-to-many relationship, so calculated properties CAN also
    /// be used to create other properties.  For example extension can be calculated the same way as folder
    /// path
    /// </summary>
    [Serializable]
    public struct DerivedPropertyId
    {
        /// <summary>
        /// The proeprty id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Constructor requiring all fields initialized
        /// </summary>
        /// <param name="id">The property ID</param>
        public DerivedPropertyId(string id)
        {
            // Only carries the id. There is no Equals override, so comparison uses the default
            // field-wise struct comparison.
            this.Id = id;
        }
    }
}

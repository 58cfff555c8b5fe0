using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Updated Reference Object
    /// </summary>
    [Serializable]
    public struct UpdatedReference
    {
        /// <summary>
        /// Constructor for UpdatedReference.
        /// </summary>
        public UpdatedReference(string id, string path)
        {
            // There is no this() call here because every property is assigned directly in the
            // body.
            this.Id = id;
            this.Path = path;
        }

        /// <summary>
        /// Id for Updated reference.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Path for Updated reference.
        /// </summary>
        public string Path { get; set; }
    }
}

using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Status of the upload operation
    /// </summary>
    [Serializable]
    public enum UploadedItemStatus
    {
        /// <summary>
        /// Item was newly created.
        /// </summary>
        Created,

        /// <summary>
        /// Item is an update of an existing item.
        /// </summary>
        Updated,

        /// <summary>
        /// Item was not changed.
        /// </summary>
        NoChange
    }
}

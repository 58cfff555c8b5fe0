using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// Represents a response from uploading a file to the data source.
    /// </summary>
    public class UploadResponse
    {
        /// <summary>
        /// NewItem and VersionIdentityProperties may be null, as in the NoChange default.
        /// </summary>
        public UploadResponse(Item newItem, UploadedItemStatus itemStatus, IDictionary<string, string> versionIdentityProperties)
        {
            NewItem = newItem;
            ItemStatus = itemStatus;
            VersionIdentityProperties = versionIdentityProperties;
        }

        public UploadResponse() : this(null, UploadedItemStatus.NoChange, null)
        {
        }

        /// <summary>
        /// The new or updated item. Null if <see cref="ItemStatus"/> is <see cref="UploadedItemStatus.NoChange"/>.
        /// </summary>
        public Item NewItem { get; set; }

        /// <summary>
        /// The result of the upload.
        /// </summary>
        public UploadedItemStatus ItemStatus { get; set; }

        /// <summary>
        /// Additional properties that identify the <see cref="NewItem"/> version.
        /// Available when <see cref="ItemStatus"/> is not <see cref="UploadedItemStatus.NoChange"/>; 
        /// null when <see cref="UploadedItemStatus.NoChange"/>
        /// </summary>
        public IDictionary<string, string> VersionIdentityProperties { get; set; }

        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse ToProviderViews()
        {
            // A null NewItem goes to the host as the host's null item rather than null; a null
            // dictionary becomes a null array.
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadResponse(NewItem?.ToProviderViews() ?? Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Item.Null, (Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.UploadedItemStatus)ItemStatus,
                VersionIdentityProperties?.Select(kvp => new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.KeyValuePair(kvp.Key, kvp.Value)).ToArray());
        }

        /// <summary>
        /// Describes the status after an upload completes.
        /// </summary>
        public enum UploadedItemStatus
        {
            Created,
            Updated,
            NoChange
        }
    }
}

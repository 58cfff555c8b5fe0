using V1500 = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Response data structure for data source Download operation.</summary>
    public class DownloadResponse
    {
        /// <summary>Constructs an instance of the DownloadResponse struct </summary>
        /// <param name="versionIdentityProperties">Properties supplied by the repository to uniquely identify the version of the downloaded file</param>
        public DownloadResponse(IDictionary<string, string> versionIdentityProperties)
        {
            // Null is allowed and stays null; it means the repository gave no version identity.
            this.VersionIdentityProperties = versionIdentityProperties;
        }

        /// <summary>Constructs an instance of the DownloadResponse struct </summary>
        public DownloadResponse() : this(null) { }

        /// <summary>
        /// Properties supplied by the repository to uniquely identify the version of the downloaded file
        /// These properties will be passed back to the data source when checking if a version of the downloaded file exists.
        /// </summary>
        /// <remarks>These properties will be passed back to the data source when checking if a version of the downloaded file exists.</remarks>
        public IDictionary<string, string> VersionIdentityProperties { get; set; }

        internal V1500.DownloadResponse ToProviderViews()
        {
            // A null dictionary becomes a null array rather than an empty one. For example,
            // {"etag":"x"} becomes a single KeyValuePair("etag","x").
            return new V1500.DownloadResponse(VersionIdentityProperties?.Select(kvp => new V1500.KeyValuePair(kvp.Key, kvp.Value)).ToArray());
        }
    }
}

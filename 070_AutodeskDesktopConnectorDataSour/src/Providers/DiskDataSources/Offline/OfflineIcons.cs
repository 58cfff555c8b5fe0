/*
 * Holds the offline-folder icon, built from embedded resource bytes together with the configured
 * icon cache directory. Initialize must run before OfflineFolder is read, since the property is
 * unset until then.
 */
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Properties;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using IconFile = Autodesk.DesktopConnector.DataSources.API.Common.IconFile;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline
{
    internal static class OfflineIcons
    {
        internal static IconFile OfflineFolder { get; private set; }

        public static void Initialize(DriveDataSource.IDataSourceConfiguration configuration)
        {
            // Calling Initialize again replaces the stored icon with a new one built from the same
            // bytes.
            OfflineFolder = IconFile.FromByteArray(
                Resources.OfflineFolder,
                configuration.IconCacheDirectory,
                "OfflineFolderIcon");
        }
    }
}

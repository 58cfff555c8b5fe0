/*
 * Declares creation of a hub data source that is already initialized, given core services, the
 * hub, naming values, a shutdown token, settings and a file-transfer factory.
 */
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Melvitia.Connector.Forge.Common.Settings;
using Melvitia.Connector.Forge.Common.FileTransfer;

namespace Melvitia.Connector.Forge.Common
{
    public interface IHubDataSourceFactory
    {
        /// <summary>
        /// The returned source is already initialized. The folder-deletion flag, root id,
        /// cancellation token and instance name are all supplied here at creation.
        /// </summary>
        IHubDataSource CreateAndInitializeHubDataSource(
            ICoreServices coreServices,
            string requestIdPrefix,
            IHubDetails hub,
            string organizationPrefix,
            System.Threading.CancellationToken shutdownCancellationToken,
            bool canDeleteFolders,
            ExecutionContext executionContext,
            string rootId,
            IServerSettings settings,
            IFileTransfererFactory fileTransfererFactory,
            string dataSourceInstanceName);
    }
}

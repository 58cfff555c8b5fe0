/*
 * Builds a hub data source and initializes it before handing it back, so callers only receive
 * instances that have finished setup. The static method constructs a HubDataSource from the
 * services, hub, prefixes, file transferer factory, shutdown token and folder-deletion flag, then
 * calls Initialize with the execution context, root id, settings and instance name. The explicit
 * interface member forwards to the static method, so the same path serves direct calls and calls
 * through IHubDataSourceFactory.
 */
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;

namespace Melvitia.Connector.Forge.Common
{
    using Autodesk.DesktopConnector.DataSources.API.CoreServices;

    using System.Threading;
    using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;

    using Melvitia.Connector.Forge.Common.FileTransfer;
    using Melvitia.Connector.Forge.Common.Settings;

    public sealed class HubDataSourceFactory : IHubDataSourceFactory
    {
        public static IHubDataSource CreateAndInitializeHubDataSource(ICoreServices coreServices, string requestIdPrefix, 
            IHubDetails hub, string organizationPrefix, CancellationToken shutdownCancellationToken,
            bool canDeleteFolders, ExecutionContext executionContext, string rootId, 
            IServerSettings settings, IFileTransfererFactory fileTransfererFactory, string dataSourceInstanceName)
        {
            // The constructor receives only identity, services and behaviour flags; the root id,
            // settings and instance name arrive later through Initialize.
            HubDataSource hubDataSource = new HubDataSource(coreServices, requestIdPrefix, hub, organizationPrefix,
                fileTransfererFactory, shutdownCancellationToken, canDeleteFolders);

            // Initialize runs before the return; if it throws, the exception propagates and the
            // caller gets no data source.
            hubDataSource.Initialize(executionContext, rootId, settings, dataSourceInstanceName);

            return hubDataSource;
        }

        IHubDataSource IHubDataSourceFactory.CreateAndInitializeHubDataSource(ICoreServices coreServices,
            string requestIdPrefix, IHubDetails hub, string organizationPrefix,
            CancellationToken shutdownCancellationToken, bool canDeleteFolders,
            ExecutionContext executionContext, string rootId, IServerSettings settings, 
            IFileTransfererFactory fileTransfererFactory, string dataSourceInstanceName)
        {
            // All arguments pass through unchanged, so both entry points produce identical
            // results.
            return CreateAndInitializeHubDataSource(coreServices, requestIdPrefix, hub, organizationPrefix,
                shutdownCancellationToken, canDeleteFolders, executionContext, rootId, settings
                , fileTransfererFactory, dataSourceInstanceName);
        }
    }
}

/*
 * Exposes the offline data source through the versioned provider-view interface used by the add-in
 * framework. Each call is forwarded to Implementation inside ApiWrapper.Execute, together with the
 * implementation's logger, its API method wrapper and the method name. Results are converted to
 * provider-view types, and a null result from the implementation is replaced with an empty set of
 * changes.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using ExecutionContext = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExecutionContext;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline
{
    public abstract class OfflineDataSourceBootstrap : DriveDataSourceBootstrapBase, Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.IOfflineDriveDataSource
    {
        /// <summary>
        /// Backing field kept in step with base.Implementation by the property setter, so this
        /// class and its base use the same instance.
        /// </summary>
        private OfflineDataSource _implementation;
        //Defined as property so that this can be set with a mock for testing
        public new OfflineDataSource Implementation { get { return _implementation; } set { _implementation = value; base.Implementation = value; } }


        /// <summary>
        /// Converts the workspace string to a FilePath and runs the call with no execution context.
        /// </summary>
        public void InitializeOfflineMode(DateTime oldestFileAllowed, string workspaceLocation)
        {
            ApiWrapper.Execute(() => Implementation.InitializeOfflineMode(oldestFileAllowed, new FilePath(workspaceLocation)),
                Implementation.CoreServices?.Logger, null, Implementation.ExecuteApiMethodWrapper, "InitializeOfflineMode");
        }

        public Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges ComputeChangesWhileOffline(ExecutionContext context)
        {
            // Combines the host information, the instance information and the framework context
            // into the internal execution context, which is also handed to ApiWrapper.
            DataSources.API.Common.ExecutionContext executionContext = new DataSources.API.Common.ExecutionContext(HostInformation, DataSourceInstanceInformation, context);
            return ApiWrapper.Execute(() =>
                {
                    var value = Implementation.ComputeChangesWhileOffline(executionContext);
                    // A null result becomes changes with three empty arrays: new files, new
                    // folders and errors.
                    return value != null ? value.ToProviderViews() : new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges(new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[]{}, new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath[] {}, new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChangeError[]{});
                },
                Implementation.CoreServices?.Logger, executionContext, Implementation.ExecuteApiMethodWrapper<Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.OfflineComputedChanges>, "ComputeChangesWhileOffline");
        }
    }
}

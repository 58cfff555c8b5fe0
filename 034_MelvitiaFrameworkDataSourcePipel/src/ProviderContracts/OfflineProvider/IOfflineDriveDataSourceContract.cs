using System;
using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.OfflineProvider
{
    /// <summary>
    /// Contract for drive data source providers that also work offline. It extends the drive
    /// contract, so every online member must be implemented as well.
    /// </summary>
    [AddInContract]
    public interface IOfflineDriveDataSourceContract : IDriveDataSourceContract
    {
        /// <summary>
        /// Initialization for the provider while in offline mode.
        /// </summary>
        /// <param name="oldestFileAllowed">The oldest file that a user is allowed to modify (anything older will be read only).</param>
        /// <param name="workspaceLocation">The local cache folder of the data source provider</param>
        void InitializeOfflineMode(DateTime oldestFileAllowed, string workspaceLocation);

        /// <summary>
        /// Computes changes (as viewed from the provider) during a client level reconnection.
        /// </summary>
        /// <param name="context">Context in which the Add-In is being executed.</param>
        /// <returns>Contains information about the changes made while offline.</returns>
        OfflineComputedChanges ComputeChangesWhileOffline(ExecutionContext context);
    }
}

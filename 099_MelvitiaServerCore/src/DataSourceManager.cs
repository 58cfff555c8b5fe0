/*
 * Provides a thin front over a DataSourceHost: provider lookups, drive refresh, creation and
 * deletion go straight to the host. The two unmounted checks instead read the configuration
 * manager's data source instances that are not visible. CreateAsync initializes a new
 * ConfigurationManager, builds the host from it, then wraps both; Create wraps ones already built.
 * ShutdownAsync shuts the host down and then cleans up symbolic links.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Utils;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Gives access to the configured data source drives and their providers.
    /// </summary>
    internal sealed class DataSourceManager : ContextBoundObject, IDataSourceManager
    {
        private readonly IConfigurationManager _configurationManager;

        private readonly DataSourceHost.DataSourceHost _dataSourceHost;

        private readonly ILogger _logger;

        private DataSourceManager(IConfigurationManager configurationManager, DataSourceHost.DataSourceHost host, ILogger logger)
        {
            _configurationManager = configurationManager;
            _dataSourceHost = host;
            // The logger is narrowed to a "DataSourceManager" context; a null logger stays null
            // and every later use goes through "?.".
            _logger = logger?.CreateContextLogger(new[] { "DataSourceManager" }, null);
        }

        internal static DataSourceManager Create(IConfigurationManager configurationManager, DataSourceHost.DataSourceHost host, ILogger logger)
        {
            return new DataSourceManager(configurationManager, host, logger);
        }

        public static async Task<DataSourceManager> CreateAsync(CoreExecutionContext executionContext, IFacilities facilities, IDataSourceConnectorLoader connectorLoader)
        {
            // The performance log covers configuration setup and host creation, and the using
            // block disposes it even if either step throws.
            using (facilities.Logger?.CreatePerformanceLog(LogType.Performance, Tags.DataSourceManager, null, "DataSourceManager.CreateAsync"))
            {
                var configurationManager = new ConfigurationManager();
                // Initialization finishes before the host is created, because the host is built
                // from this configuration manager.
                await configurationManager.InitializeAsync().ConfigureAwait(false);

                DataSourceHost.DataSourceHost host = await DataSourceHost.DataSourceHost.CreateAsync(executionContext, configurationManager, facilities, connectorLoader).ConfigureAwait(false);
                return Create(configurationManager, host, facilities.Logger);
            }
        }

        public Task RefreshFixedDrivesAsync()
        {
            // Without an argument the refresh is treated as not manual.
            return RefreshFixedDrivesAsync(false);
        }

        public Task RefreshFixedDrivesAsync(bool manualRefresh)
        {
            return _dataSourceHost.RefreshFixedDrivesAsync(manualRefresh);
        }

        public IEnumerable<IDataSourceConnectorFactory> Providers => _dataSourceHost.Providers;

        public IEnumerable<ICoreProvider> ProviderInstances => _dataSourceHost.ProviderInstances;

        public IEnumerable<IDataSourceBridge> Bridges => _dataSourceHost.Bridges;

        public bool ProviderExists(Guid id) => _dataSourceHost.ProviderExists(id);

        public ICoreProvider ProviderByPermanentId(string permanentId) => _dataSourceHost.ProviderByPermanentId(permanentId);

        public ICoreProvider ProviderById(Guid id) => _dataSourceHost.ProviderById(id);

        public ICoreProvider ProviderByIdOrNull(Guid id) => _dataSourceHost.ProviderByIdOrNull(id);

        public ICoreProvider ProviderByName(string name) => _dataSourceHost.ProviderByName(name);

        public ICoreProvider ProviderByFullPathToWorkspaceItem(string fullPathToWorkspaceItem) => _dataSourceHost.ProviderByFullPathToWorkspaceItem(fullPathToWorkspaceItem);

        public Tuple<ICoreProvider, RelativePath> ProviderAndRelativePathByFullPathToWorkspaceItem(string fullPathToWorkspaceItem) => _dataSourceHost.ProviderAndRelativePathByFullPathToWorkspaceItem(fullPathToWorkspaceItem);

        /// <summary>
        /// True when the path equals the workspace location of a data source instance that is not
        /// visible (ignoring case), or when Directory.IsDescendentOf places it under that location.
        /// </summary>
        public bool IsUnmountedWorkspacePath(string fullPathToWorkspaceItem)
        {
            return _configurationManager.Admin.AllDataSourceInstances
                .Where(i => !i.Visible)
                .Any(d => Directory.IsDescendentOf(fullPathToWorkspaceItem, d.WorkspaceLocation, true) || d.WorkspaceLocation.Equals(fullPathToWorkspaceItem, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Instance ids are strings, so the Guid is formatted as "D" (hyphenated, no braces) and
        /// compared ignoring case; an id stored in upper case still matches.
        /// </summary>
        public bool IsUnmountedDrive(Guid driveId)
        {
            return _configurationManager.Admin.AllDataSourceInstances
                .Where(i => !i.Visible)
                .Any(d => d.Id.Equals(driveId.ToString("D", CultureInfo.InvariantCulture), StringComparison.InvariantCultureIgnoreCase));
        }

        public ICoreProvider CreateTemporaryDiskProvider(CoreExecutionContext executionContext, string root, Guid workspaceIdToMirror, RelativePath finalDestinationRelativePath)
        {
            return _dataSourceHost.CreateTemporaryDiskProvider(executionContext, root, workspaceIdToMirror, finalDestinationRelativePath);
        }

        public Task DeleteDriveAsync(ICoreProvider provider)
        {
            return _dataSourceHost.DeleteDriveAsync(provider);
        }

        public void CreateDriveSilently(Guid dataSourceDefinitionId, string driveName, string workspaceLocation, IEnumerable<KeyValuePair<string, string>> properties)
        {
            _dataSourceHost.CreateUserDriveSilently(dataSourceDefinitionId, driveName, workspaceLocation, properties);
        }

        /// <summary>
        /// The host is shut down with a fresh default context (new task id, default application
        /// info). Symbolic link cleanup runs only after that shutdown completes without throwing.
        /// </summary>
        public async Task ShutdownAsync(bool sessionEnding = false)
        {
            using (_logger?.CreatePerformanceLog(LogType.Performance, null, null, "DataSourceManager.Shutdown"))
            {
                await _dataSourceHost.ShutdownAsync(new CoreExecutionContext(), sessionEnding).ConfigureAwait(false);
                SymbolicLinkManager.Cleanup(_logger);
            }
        }
    }
}

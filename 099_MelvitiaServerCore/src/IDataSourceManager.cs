using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Providers;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Interface for managing the data source providers and their drives.
    /// </summary>
    internal interface IDataSourceManager
    {
        /// <summary>
        /// Gets the available connector factories.
        /// </summary>
        IEnumerable<IDataSourceConnectorFactory> Providers { get; }

        /// <summary>
        /// Gets the provider instances.
        /// </summary>
        IEnumerable<ICoreProvider> ProviderInstances { get; }

        /// <summary>
        /// Checks whether a provider with the given id exists.
        /// </summary>
        /// <param name="id">The provider id.</param>
        bool ProviderExists(Guid id);

        /// <summary>
        /// Gets the provider by its permanent id.
        /// </summary>
        /// <param name="permanentId">The permanent id.</param>
        ICoreProvider ProviderByPermanentId(string permanentId);

        /// <summary>
        /// Gets the provider by its id.
        /// </summary>
        /// <param name="id">The provider id.</param>
        ICoreProvider ProviderById(Guid id);

        /// <summary>
        /// Gets the provider by its id, or null if none exists.
        /// </summary>
        /// <param name="id">The provider id.</param>
        ICoreProvider ProviderByIdOrNull(Guid id);

        /// <summary>
        /// Gets the provider by its name.
        /// </summary>
        /// <param name="name">The provider name.</param>
        ICoreProvider ProviderByName(string name);

        /// <summary>
        /// Gets the provider owning the given workspace item.
        /// </summary>
        /// <param name="fullPathToWorkspaceItem">The full path to the workspace item.</param>
        ICoreProvider ProviderByFullPathToWorkspaceItem(string fullPathToWorkspaceItem);

        /// <summary>
        /// Gets the provider and the relative path of the given workspace item.
        /// </summary>
        /// <param name="fullPathToWorkspaceItem">The full path to the workspace item.</param>
        Tuple<ICoreProvider, RelativePath> ProviderAndRelativePathByFullPathToWorkspaceItem(string fullPathToWorkspaceItem);

        /// <summary>
        /// Checks whether the given workspace path belongs to an unmounted drive.
        /// </summary>
        /// <param name="fullPathToWorkspaceItem">The full path to the workspace item.</param>
        bool IsUnmountedWorkspacePath(string fullPathToWorkspaceItem);

        /// <summary>
        /// Checks whether the given drive is unmounted.
        /// </summary>
        /// <param name="driveId">The drive id.</param>
        bool IsUnmountedDrive(Guid driveId);

        /// <summary>
        /// Shuts down the providers.
        /// </summary>
        /// <param name="sessionEnding">Indicates whether the session is ending.</param>
        Task ShutdownAsync(bool sessionEnding = false);

        /// <summary>
        /// Creates a temporary disk provider.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="root">The root of the provider.</param>
        /// <param name="workspaceIdToMirror">The id of the workspace to mirror.</param>
        /// <param name="finalDestinationRelativePath">The final destination relative path.</param>
        ICoreProvider CreateTemporaryDiskProvider(CoreExecutionContext executionContext, string root, Guid workspaceIdToMirror, RelativePath finalDestinationRelativePath);

        /// <summary>
        /// Refreshes the fixed drives.
        /// </summary>
        Task RefreshFixedDrivesAsync();

        /// <summary>
        /// Refreshes the fixed drives.
        /// </summary>
        /// <param name="manualRefresh">Indicates whether the refresh was requested manually.</param>
        Task RefreshFixedDrivesAsync(bool manualRefresh);

        /// <summary>
        /// Deletes the drive of the given provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        Task DeleteDriveAsync(ICoreProvider provider);

        /// <summary>
        /// Creates a drive without user interaction.
        /// </summary>
        /// <param name="dataSourceDefinitionId">The data source definition id.</param>
        /// <param name="driveName">The drive name.</param>
        /// <param name="workspaceLocation">The workspace location.</param>
        /// <param name="properties">The drive properties.</param>
        void CreateDriveSilently(Guid dataSourceDefinitionId, string driveName, string workspaceLocation, IEnumerable<KeyValuePair<string, string>> properties);
    }
}

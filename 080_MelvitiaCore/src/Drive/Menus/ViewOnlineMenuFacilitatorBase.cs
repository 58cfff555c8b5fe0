using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Core.Drive.Menus
{
    /// <summary>
    /// Facilitates adding virtual menu items for viewing online items. Includes the "Show online" and "Include when downloading" menu items.
    /// </summary>
    internal abstract class ViewOnlineMenuFacilitatorBase : IPartialMenuFacilitator
    {
        private IDriveSettings _driveSettings;
        private IRemoteFileSystemResolver _remoteFileSystemResolver;
        private ISubscriptionManager _subscriptionManager;
        private IVirtualFileSystemDispatcher _fileSystemDispatcher;
        private IFileSystem _fileSystem;
        private IFileSystemItemStatusResolver _fileSystemItemStatusResolver;

        /// <summary>
        /// The logger
        /// </summary>
        protected readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewOnlineMenuFacilitatorBase"/>
        /// </summary>
        /// <param name="driveSettings">Current drive settings</param>
        /// <param name="remoteFileSystemResolver">Remote file system resolver</param>
        /// <param name="subscriptionManager">Subscription manager</param>
        /// <param name="dispatcher">File system dispatcher</param>
        /// <param name="logger">The logger</param>
        /// <param name="fileSystem">Local file system</param>
        /// <param name="fileSystemItemStatusResolver">Resolver for item sync status</param>
        protected ViewOnlineMenuFacilitatorBase(IDriveSettings driveSettings, IRemoteFileSystemResolver remoteFileSystemResolver, ISubscriptionManager subscriptionManager, IVirtualFileSystemDispatcher dispatcher, ILogger logger, IFileSystem fileSystem, IFileSystemItemStatusResolver fileSystemItemStatusResolver)
        {
            _driveSettings = driveSettings;
            _remoteFileSystemResolver = remoteFileSystemResolver;
            _subscriptionManager = subscriptionManager;
            _fileSystemDispatcher = dispatcher;
            _fileSystem = fileSystem;
            _fileSystemItemStatusResolver = fileSystemItemStatusResolver;
            _logger = logger.CreateContextLogger(new[] { nameof(ViewOnlineMenuFacilitatorBase) });
        }

        /// <inheritdoc />
        public abstract MenuFacilitatorId Id { get; }

        /// <inheritdoc />
        public abstract IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection);

        /// <inheritdoc />
        public abstract Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct);

        /// <summary>
        /// Indicates whether the include command should be available for a selection
        /// </summary>
        /// <param name="selection">The current menu selection</param>
        /// <returns>True if the include command is valid for the current menu selection, false otherwise</returns>
        protected bool CheckIncludeCommand(IEnumerable<FileSystemPath> selection)
        {
            // Exactly one item must be selected; zero items or a multi-selection hides the include
            // command.
            if (selection.Count() != 1)
            {
                return false;
            }

            var fullPath = selection.FirstOrDefault();
            // Yields null or empty when the item lies outside the workspace or its relative path
            // would exceed the 255 limit passed here, and both cases reject the command.
            var relativeItemPath = Directory.TryGetRelativePathFromFullPath(_driveSettings.WorkspaceLocation, fullPath, null, 255);
            if (string.IsNullOrEmpty(relativeItemPath))
            {
                return false;
            }

            var pathLocation = _subscriptionManager.ValidatePath(_driveSettings.DriveType, new RelativePath(relativeItemPath));
            // The subscription parent is accepted or rejected purely on hub support, without
            // consulting its sync status.
            if (pathLocation == PathLocation.SubscriptionParent)
            {
                // Subscription parent folder has to be a leaf container, the Hub must support View Online on leaf containers
                return _remoteFileSystemResolver.GetRemoteFileSystem(_driveSettings.DriveType).IsHubSupportViewOnline;
            }

            if (pathLocation == PathLocation.Unrelated)
            {
                return false;
            }

            // An item with no known status, one that is online only, or one already synced
            // remotely qualifies; only a local-only, not-yet-synced item is excluded.
            var syncStatus = _fileSystemItemStatusResolver.TryGetSyncStatus(fullPath);
            return syncStatus == null || !syncStatus.OnDisk || syncStatus.SyncedRemotely;
        }

        /// <summary>
        /// Gets URL from the selection.
        /// </summary>
        /// <param name="selection">The current menu selection</param>
        /// <param name="ct">A token to cancel the operation</param>
        /// <returns>Returns unescaped URL if fetching the URL succeeded, null otherwise</returns>
        protected async Task<string> TryGetUnescapedUrlAsync(IEnumerable<FileSystemPath> selection, CancellationToken ct)
        {
            // Exinfo is taken for the first tracked item of the selection only.
            IFileSystemObjectExtendedInformation exinfo = GetObjectExtendedInformation(selection);
            if (exinfo == null)
            {
                _logger.LogError(Tags.Commands, "Failed to execute {menuItemId}; item info could not be retrieved", Id);
                return null;
            }

            // The parent folder info may be null at a root; it is passed through to the remote
            // lookup unchanged.
            IFileSystemObjectExtendedInformation parentFolderExinfo = GetContainingFolderExtendedInformation(selection.First().Value);
            var viewOnlineUrl = await _remoteFileSystemResolver
                .GetRemoteFileSystem(_driveSettings.DriveType)
                .GetViewOnlineUrlForItemAsync(exinfo, parentFolderExinfo, ct);
            // A null or empty URL from the remote file system is reported and mapped to null, so
            // callers need only a null check.
            if (string.IsNullOrEmpty(viewOnlineUrl))
            {
                _logger.LogError(Tags.Commands, "Failed to execute {menuItemId}; URL could not be retrieved", Id);
                return null;
            }

            // The remote URL is percent-unescaped before being returned, e.g. "a%20b" becomes "a
            // b".
            return Uri.UnescapeDataString(viewOnlineUrl);
        }

        private IFileSystemObjectExtendedInformation GetObjectExtendedInformation(IEnumerable<FileSystemPath> selection)
        {
            // Limitation: For moved and renamed items, exinfo information is updated lazily, only when an item is selected.
            return _fileSystemDispatcher.GetLocallyTrackedFileExtendedInfo(selection).FirstOrDefault().Value;
        }

        private IFileSystemObjectExtendedInformation GetContainingFolderExtendedInformation(string filePath)
        {
            var parentFolderPath = _fileSystem.GetParentDirectoryFullName(filePath);
            // A null parent means the path has no containing directory, so no folder info is
            // looked up.
            if (parentFolderPath != null)
            {
                var selection = new List<FileSystemPath>
                {
                    new FileSystemPath(parentFolderPath)
                };

                return GetObjectExtendedInformation(selection);
            }

            return null;
        }
    }
}

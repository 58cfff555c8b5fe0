/*
 * Groups drive-level operations over the Windows storage provider: removing this program's sync
 * roots for the current user, and checking whether a folder can hold a drive workspace. Workspace
 * validation returns a localized error message, or null when the folder is on an NTFS volume and
 * not already inside any sync root. The NTFS check runs first, and the sync-root check is skipped
 * when it fails.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Windows;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using VFS_Resources = Melvitia.VirtualFileSystem.CloudFileApi.Properties.Resources;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <inheritdoc/>
    internal sealed class VirtualFileSystemOperations : IVirtualFileSystemOperations
    {
        private readonly IStorageProvider _storageProvider;
        private readonly IFileSystem _fileSystem;
        private readonly IMelvitiaSyncRoot _melvitiaSyncRoot;

        /// <inheritdoc cref="IVirtualFileSystemOperations"/>
        public VirtualFileSystemOperations(IStorageProvider storageProvider,
                                           IFileSystem fileSystem,
                                           IMelvitiaSyncRoot melvitiaSyncRoot)
        {
            Check.IsNotNull(storageProvider, nameof(storageProvider));
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(melvitiaSyncRoot, nameof(melvitiaSyncRoot));

            _storageProvider = storageProvider;
            _fileSystem = fileSystem;
            _melvitiaSyncRoot = melvitiaSyncRoot;
        }

        /// <inheritdoc/>
        public void CleanupMountedDrives()
        {
            // A null result from TryGetCurrentSyncRoots is treated as no sync roots. Only the
            // roots recognized as ours for the current user are kept.
            var melvitiaSyncRoots = (SyncRootApiFailure.TryGetCurrentSyncRoots(_storageProvider) ?? Array.Empty<Windows.Storage.Provider.StorageProviderSyncRootInfo>())
                .Where(syncRoot => _melvitiaSyncRoot.IsOurSyncRootForCurrentUser(syncRoot.Id));

            // Where is lazy, so the ownership test runs for each root during this loop.
            foreach (var melvitiaSyncRoot in melvitiaSyncRoots)
            {
                _storageProvider.UnregisterSyncRoot(melvitiaSyncRoot.Id);
            }
        }

        /// <inheritdoc cref="IVirtualFileSystemOperations.IsValidDriveWorkspaceLocationAsync(FolderPath)"/>
        public async Task<string> IsValidDriveWorkspaceLocationAsync(Autodesk.Common.IO.FolderPath path)
        {
            if (!IsNtfs(path))
            {
                return VFS_Resources.WorkspaceLocationValidationError_NotNtfs;
            }

            if (await IsInSyncRootAsync(path).ConfigureAwait(false))
            {
                return VFS_Resources.WorkspaceLocationValidationError_CloudBasedFolder;
            }

            // Null means the location passed both checks.
            return null;
        }

        internal async Task<bool> IsInSyncRootAsync(Autodesk.Common.IO.FolderPath path)
        {
            // Returns true only if both the folder lookup and the sync-root lookup succeed.
            // FileNotFoundException is rethrown to the caller. A COMException, or any other
            // exception not classed as a known programming error, means not in a sync root. Known
            // programming errors propagate.
            try
            {
                var folder = await _storageProvider.GetFolderFromPathAsync(path).ConfigureAwait(false);

                // GetSyncRootInformationForFolder is the check that matters (it throws if
                // `path` isn't inside a sync root).
                _storageProvider.GetSyncRootInformationForFolder(folder);
                return true;
            }
            catch (FileNotFoundException)
            {
                // Re-throw "file not found" to get outside (normally wrapped by ArgumentException, but that check is in the calling code)
                throw;
            }
            catch (COMException)
            {
                // Folder is not in a sync root
                return false;
            }
            catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
            {
                // Could not find the sync root information for the folder. This usually indicates the file is not on a cloud drive.
                return false;
            }
        }

        internal bool IsNtfs(Autodesk.Common.IO.FolderPath path)
        {
            var drives = _fileSystem.GetDrives();
            var root = Path.GetPathRoot(path);
            // The root is matched case-insensitively; for example, C:\Work has the root C:\, which
            // is compared with each drive's root directory name. When no drive matches, the result
            // is false and validation reports not NTFS.
            var drive = drives.FirstOrDefault(d => d.RootDirectory.Name.Equals(root, StringComparison.InvariantCultureIgnoreCase));

            return (drive != null) && drive.DriveFormat.Equals("NTFS", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}

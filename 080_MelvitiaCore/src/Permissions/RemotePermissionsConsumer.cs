/*
 * Hands the permissions synced for one sync folder to the permissions manager, passing the drive
 * type, folder id, list and token through as given.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions
{
    /// <summary>
    /// Consumes permissions synced locally by the provider and hands them to the permissions manager.
    /// </summary>
    internal sealed class RemotePermissionsConsumer : IRemotePermissionsConsumer
    {
        private readonly IPermissionsManager _permissionsManager;

        public RemotePermissionsConsumer(IPermissionsManager permissionsManager)
        {
            Check.IsNotNull(permissionsManager, nameof(permissionsManager));

            _permissionsManager = permissionsManager;
        }

        public Task ConsumePermissionsAsync(string driveType, FileSystemId syncFolderId, 
            IReadOnlyList<RemoteFolderPermission> permissions, CancellationToken ct)
        {
            // There is no await here: the manager's own task is returned, so the caller sees its
            // completion or failure directly.
            return _permissionsManager.ProcessPermissionsAsync(driveType, syncFolderId, permissions, ct);
        }
    }
}

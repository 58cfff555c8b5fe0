using System.Collections.Generic;
using System.Linq;
using Autodesk.HttpClient.L2FS.Responses;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.Permissions
{
    /// <summary>Maps the permissions L2FS gives per item to the engine's canonical folder permissions.</summary>
    internal static class PermissionsMapper
    {
        /// <summary>
        /// Each item gets the highest permission among its explicit ones:
        /// Delete &gt; Write &gt; Read &gt; View; an item that may only be browsed, or has none, gets None.
        /// Items without an id are dropped.
        /// </summary>
        public static IReadOnlyList<RemoteFolderPermission> Map(RetrieveFileSystemPermissionsResponse response)
        {
            return response.Permissions
                .Where(p => !string.IsNullOrEmpty(p.Id))
                .Select(p => new RemoteFolderPermission(p.Id, ToCanonical(p.ExplicitPermissions)))
                .ToList();
        }

        private static CanonicalFilePermission ToCanonical(IReadOnlyCollection<PermissionType> permissions)
        {
            if (permissions.Contains(PermissionType.Delete))
            {
                return CanonicalFilePermission.FullControl;
            }

            if (permissions.Contains(PermissionType.Write))
            {
                return CanonicalFilePermission.Edit;
            }

            if (permissions.Contains(PermissionType.Read))
            {
                return CanonicalFilePermission.Download;
            }

            return permissions.Contains(PermissionType.View) ? CanonicalFilePermission.View : CanonicalFilePermission.None;
        }
    }
}

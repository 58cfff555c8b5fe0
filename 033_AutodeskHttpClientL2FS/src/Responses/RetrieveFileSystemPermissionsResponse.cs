/*
 * Converts each deserialized permission into a PermissionItem and exposes the results as a
 * read-only collection.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    /// <summary>
    /// Retrieve file system permissions response class.
    /// </summary>
    public sealed class RetrieveFileSystemPermissionsResponse
    {
        internal RetrieveFileSystemPermissionsResponse(JsonDeserialization.Responses.RetrieveFileSystemPermissionsResponse src)
        {
            Check.IsNotNull(src, nameof(src));
            List<PermissionItem> absPermissions = new List<PermissionItem>();
            absPermissions.AddRange(src.Permissions.Select(p => new PermissionItem(p)));
            // AsReadOnly wraps the list so callers cannot add or remove entries through
            // Permissions, and the source is enumerated only once, here in the constructor.
            Permissions = absPermissions.AsReadOnly();
        }

        /// <summary>
        /// Permissions collection.
        /// </summary>
        public IReadOnlyCollection<PermissionItem> Permissions { get; }
    }
}

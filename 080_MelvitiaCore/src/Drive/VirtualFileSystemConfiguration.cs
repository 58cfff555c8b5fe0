/*
 * An immutable set of settings for one virtual drive: its id, display name, workspace folder,
 * icon, drive type, unique id and file system type. The constructor rejects null for each string
 * and path argument. The values are exposed through get-only properties.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Drive
{
    public sealed class VirtualFileSystemConfiguration : IVirtualFileSystemConfiguration
    {
        public VirtualFileSystemConfiguration(Guid driveId, string displayName, FolderPath workspaceLocation, FilePath driveIconPath, string driveType, string immutableUniqueId, VirtualFileSystemType virtualFileSystemType)
        {
            // driveId is a Guid and virtualFileSystemType is an enum, both value types, so only
            // the reference-typed arguments are checked.
            Check.IsNotNull(displayName, nameof(displayName));
            Check.IsNotNull(workspaceLocation, nameof(workspaceLocation));
            Check.IsNotNull(driveIconPath, nameof(driveIconPath));
            Check.IsNotNull(driveType, nameof(driveType));
            Check.IsNotNull(immutableUniqueId, nameof(immutableUniqueId));

            DriveId = driveId;
            DisplayName = displayName;
            WorkspaceLocation = workspaceLocation;
            DriveIconPath = driveIconPath;
            DriveType = driveType;
            ImmutableUniqueId = immutableUniqueId;
            VirtualFileSystemType = virtualFileSystemType;
        }

        public string DisplayName { get; }
        public FolderPath WorkspaceLocation { get; }
        public FilePath DriveIconPath { get; }
        public Guid DriveId { get; }
        public string DriveType { get; }
        public string ImmutableUniqueId { get; }
        public VirtualFileSystemType VirtualFileSystemType { get; }
    }
}

using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>The settings a drive is mounted with.</summary>
    public interface IVirtualFileSystemConfiguration
    {
        string DisplayName { get; }

        FolderPath WorkspaceLocation { get; }

        FilePath DriveIconPath { get; }

        Guid DriveId { get; }

        string DriveType { get; }

        string ImmutableUniqueId { get; }

        VirtualFileSystemType VirtualFileSystemType { get; }
    }
}

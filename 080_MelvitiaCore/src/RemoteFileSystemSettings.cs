/*
 * Captures the drive type and workspace location of a virtual file system configuration once, at
 * construction, and exposes them as read-only settings, with the workspace as root folder.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core
{
    public sealed class RemoteFileSystemSettings : IRemoteFileSystemSettings
    {
        public RemoteFileSystemSettings(IVirtualFileSystemConfiguration config)
        {
            Check.IsNotNull(config, nameof(config));
            this.DriveType = config.DriveType;
            this.RootFolderPath = config.WorkspaceLocation;
        }

        public string DriveType { get; }

        public FolderPath RootFolderPath { get; }
    }
}

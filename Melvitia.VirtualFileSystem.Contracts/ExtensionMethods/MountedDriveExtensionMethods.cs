using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.Contracts.ExtensionMethods
{
    public static class MountedDriveExtensionMethods
    {
        /// <summary>The folder on disk that the drive shows.</summary>
        public static FolderPath GetWorkspaceLocation(this IReadOnlyMountedDrive drive) => drive.Settings.WorkspaceLocation;
    }
}

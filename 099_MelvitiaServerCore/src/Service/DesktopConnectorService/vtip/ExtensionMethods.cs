/*
 * Converts an ItemId into typed paths. The relative path comes from deserializing the id's Data
 * into a MelvitiaId, and absolute paths join that relative path onto a workspace folder, which is
 * either passed directly or read from a mounted drive. Two private generic helpers do the work,
 * and each public method passes the matching PathExtensionMethods factory to fix the returned path
 * type.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using System;
using System.IO;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    /// <summary>
    /// Conversions from an ItemId to paths, all going through the relative path held inside its
    /// serialized MelvitiaId.
    /// </summary>
    internal static class ExtensionMethods
    {
        public static FolderRelativePath ToFolderRelativePath(this ItemId itemId) => itemId
            .ToRelativePath<FolderRelativePath>(createRelativePath: PathExtensionMethods.ToFolderRelativePath);

        public static RelativePath ToRelativePath(this ItemId itemId) => itemId
            .ToRelativePath<RelativePath>(createRelativePath: PathExtensionMethods.ToRelativePath);

        private static T ToRelativePath<T>(
            this ItemId itemId,
            Func<string, T> createRelativePath) where T : RelativePath
        {
            // Data is deserialized again on every call; nothing is cached between conversions.
            var melvitiaId = itemId.ToMelvitiaId();
            return createRelativePath(melvitiaId.RelativePath);
        }

        public static FilePath ToFilePath(this ItemId itemId, FolderPath workspaceLocation) => itemId
            .ToFileSystemPath<FilePath>(
                workspaceLocation,
                createFileSystemPath: PathExtensionMethods.ToFilePath);

        public static FilePath ToFilePath(this ItemId itemId, Melvitia.VirtualFileSystem.Contracts.IMountedDrive drive)
        {
            // The workspace folder is looked up from the drive on each call, as in the two drive
            // overloads below.
            FolderPath workspaceLocation = drive.GetWorkspaceLocation();
            return itemId.ToFilePath(workspaceLocation);
        }

        public static FileSystemPath ToFileSystemPath(this ItemId itemId, 
            Melvitia.VirtualFileSystem.Contracts.IMountedDrive drive)
        {
            FolderPath workspaceLocation = drive.GetWorkspaceLocation();
            return itemId.ToFileSystemPath(workspaceLocation);
        }

        public static FileSystemPath ToFileSystemPath(this ItemId itemId, FolderPath workspaceLocation) => itemId
            .ToFileSystemPath<FileSystemPath>(
                workspaceLocation,
                createFileSystemPath: PathExtensionMethods.ToFileSystemPath);

        public static FolderPath ToFolderPath(this ItemId itemId, Melvitia.VirtualFileSystem.Contracts.IMountedDrive drive)
        {
            FolderPath workspaceLocation = drive.GetWorkspaceLocation();
            return itemId.ToFolderPath(workspaceLocation);
        }

        public static FolderPath ToFolderPath(this ItemId itemId, FolderPath workspaceLocation) => itemId
            .ToFileSystemPath<FolderPath>(
                workspaceLocation,
                createFileSystemPath: PathExtensionMethods.ToFolderPath);

        private static T ToFileSystemPath<T>(
            this ItemId itemId,
            FolderPath workspaceLocation,
            Func<string, T> createFileSystemPath) where T : FileSystemPath
        {
            // Goes through the public non-generic ToRelativePath, so the relative part is a plain
            // RelativePath before the factory picks the final type.
            RelativePath relativePath = itemId.ToRelativePath();
            // Path.Combine inserts a separator, e.g. workspace C:\Work and relative A\b.txt give
            // C:\Work\A\b.txt; a rooted relative path would replace the workspace part entirely.
            string absolutePath = Path.Combine(workspaceLocation, relativePath);
            return createFileSystemPath(absolutePath);
        }
    }
}

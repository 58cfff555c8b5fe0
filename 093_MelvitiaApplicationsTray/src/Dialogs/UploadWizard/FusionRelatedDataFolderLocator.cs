/*
 * Finds the related-data folder for an upload to a Fusion drive. It keeps the first two folders of
 * the target below the drive's workspace location and appends a fixed folder name.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.VirtualFileSystem.Contracts;
using static Melvitia.VirtualFileSystem.Contracts.ExtensionMethods.MountedDriveExtensionMethods;
using Path = System.IO.Path;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class FusionRelatedDataFolderLocator : IRelatedDataFolderLocator
    {
        private readonly FolderPath _destinationDriveRoot;

        public FusionRelatedDataFolderLocator(IReadOnlyMountedDrive mountedDrive)
        {
            Check.IsNotNull(mountedDrive, nameof(mountedDrive));
            // The workspace location is read once, so later calls measure every target against the
            // same root.
            _destinationDriveRoot = mountedDrive.GetWorkspaceLocation();
        }

        public FolderRelativePath GetRelatedDataFolderRelativeToDriveRoot(IEnumerable<IFileSystemPath> sourceFileSystemPaths, FolderPath targetFolderPath)
        {
            // For example, with a root of C:\W and a target of C:\W\A\B\C, the relative path A\B\C
            // splits into A, B and C, and the result is A\B\Related data.
            var pathSegments = Directory.RelativePathFromFullPath(_destinationDriveRoot.Value, targetFolderPath.Value)
                .Split(Path.DirectorySeparatorChar);

            // validate that we at least have the two path segements we need which are the two top level folders
            if (pathSegments.Length < 2)
            {
                throw new ArgumentException("The target folder path must contain at least two parts: hub and project.");
            }

            var relatedDataFolderPath = Path.Combine(pathSegments[0], pathSegments[1], "Related data");
            return relatedDataFolderPath.ToFolderRelativePath();
        }
    }
}

/*
 * Collects the folder mappings that lie between an upload node's destination and a destination
 * root. Starting from the node's own mapping, each step builds a parent mapping from the directory
 * of both the source path and the destination path. It then recurses on that parent until it
 * reaches the end folder, a mapping already collected, or a destination with no parent directory.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using System;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class ReviewUploadNodeUtilities : IReviewUploadNodeUtilities
    {
        private readonly IFileSystemItemFactory fileSystemItemFactory;

        public ReviewUploadNodeUtilities(IFileSystemItemFactory fileSystemItemFactory)
        {
            this.fileSystemItemFactory = fileSystemItemFactory ?? throw new ArgumentNullException(nameof(fileSystemItemFactory));
        }

        public void ExtractIntermediateFolderMappings(
            FileSystemMapping mapping,
            RelativePath destinationEndFolder,
            HashSet<FileSystemMapping> intermediateFolderMappings)
        {
            FileSystemMapping? parentDirectoryMapping = CreateParentDirectoryMapping(fileSystemItemFactory, mapping);
            if (parentDirectoryMapping == null)
            {
                return;
            }

            RelativePath directoryMappingDestination = parentDirectoryMapping.Destination;
            // Neither the end folder nor an already collected mapping is added. For example,
            // destination a/b/c/f.txt with end folder a yields a/b/c and a/b.
            if (intermediateFolderMappings.Contains(parentDirectoryMapping) || directoryMappingDestination.Equals(destinationEndFolder))
            {
                return;
            }

            intermediateFolderMappings.Add(parentDirectoryMapping);
            ExtractIntermediateFolderMappings(parentDirectoryMapping, destinationEndFolder, intermediateFolderMappings);
        }

        public HashSet<FileSystemMapping> GetIntermediateFolderMappings(
            IReviewUploadNode reviewUploadNode,
            RelativePath? destinationRoot)
        {
            // A null root gives an empty set without reading the node.
            if (destinationRoot == null)
            {
                return new HashSet<FileSystemMapping>();
            }

            var intermediateFolderMappings = new HashSet<FileSystemMapping>();

            IFileSystemItem sourceItem = reviewUploadNode.PathMapping.Source;
            RelativePath destinationItem = reviewUploadNode.PathMapping.Destination;
            var mapping = new FileSystemMapping(sourceItem, destinationItem);
            ExtractIntermediateFolderMappings(mapping, destinationRoot, intermediateFolderMappings);

            return intermediateFolderMappings;
        }

        private static FileSystemMapping? CreateParentDirectoryMapping(
            IFileSystemItemFactory fileSystemItemFactory,
            FileSystemMapping mapping)
        {
            // When no parent source path comes back, the parent mapping gets a null source and the
            // walk continues on the destination alone.
            FolderPath? parentSourcePath = PathMethods.GetDirectoryName(mapping.Source?.Path);
            FolderRelativePath? parentDestinationPath = mapping.Destination.GetDirectoryName();
            // Only the destination decides where the walk ends.
            if (parentDestinationPath == null)
            {
                return null;
            }

            IFileSystemItem? parentSourceFileSystemItem = parentSourcePath == null
                ? null
                : fileSystemItemFactory.CreateFolderItem(parentSourcePath);
            return new FileSystemMapping(parentSourceFileSystemItem, parentDestinationPath);        }
    }
}

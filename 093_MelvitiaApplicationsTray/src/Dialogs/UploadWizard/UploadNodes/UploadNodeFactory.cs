/*
 * Chooses and builds the concrete node class for each upload-wizard tree. Select-page nodes split
 * into folder indicators and file nodes depending on whether the item is a file. Review-page nodes
 * come from source-to-destination mappings. Virtual roots stand for hubs, projects, related data
 * and connector workspaces. File nodes get icons from the file-icon retriever, hub and project
 * roots use fixed resource icons, and connector roots take branding chosen by the drive type of
 * the local workspace.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class UploadNodeFactory : IUploadNodeFactory
    {
        private readonly IDriveTypeServiceSelector<IDriveBranding> _driveBrandingSelector;
        private readonly IDriveSelector _driveSelector;
        private readonly IFileIconRetriever _fileIconRetriever;

        public UploadNodeFactory(
            IDriveTypeServiceSelector<IDriveBranding> driveBrandingSelector,
            IDriveSelector driveSelector,
            IFileIconRetriever fileIconRetriever)
        {
            // All three services are required; missing ones fail at construction rather than at
            // first use.
            _driveBrandingSelector = driveBrandingSelector ?? throw new System.ArgumentNullException(nameof(driveBrandingSelector));
            _driveSelector = driveSelector ?? throw new System.ArgumentNullException(nameof(driveSelector));
            _fileIconRetriever = fileIconRetriever ?? throw new System.ArgumentNullException(nameof(fileIconRetriever));
        }

        /// <summary>
        /// Finds the drive that owns the local workspace folder and takes its drive type. It then
        /// looks up that type's branding and builds a root showing the branding's small badge and
        /// display name.
        /// </summary>
        public IUploadNode CreateConnectorRootIndicatorNode(RelativePath cloudDestination, FolderPath localWorkspaceDestinationFolderPath)
        {
            var driveType = _driveSelector.FindDriveByPath(localWorkspaceDestinationFolderPath).Settings
                .DriveType;
            var branding = _driveBrandingSelector.Select(driveType);
            return
                new ConnectorRootIndicatorNode(
                    cloudDestination,
                    branding.SmallBadgeBitmap.ToBitmapSource(),
                    branding.DisplayName);
        }

        public ISelectUploadNode CreateSelectUploadNode(
            IFileSystemItem fileSystemItem,
            IEnumerable<FilePath> referencingParents,
            Func<FilePath, Task> replaceReferenceFunc,
            bool inInitialDataSet,
            ReferenceStatus status = ReferenceStatus.None,
            bool isSupportedFileType = true)
        {
            // Anything that is not a file becomes a FolderIndicatorNode. The references, replace
            // function, status, support flag and initial-set flag are not passed to it.
            if (!fileSystemItem.IsFile)
            {
                return new FolderIndicatorNode(fileSystemItem);
            }
            else
            {
                // Only file nodes get an icon from the retriever, based on the item's path.
                var icon = _fileIconRetriever.GetExtensionIcon(fileSystemItem.Path);
                
                return new SelectUploadFileNode(fileSystemItem, status, icon, replaceReferenceFunc,
                    isSupportedFileType, referencingParents, inInitialDataSet);
            }
        }

        public ISelectUploadNode CreateSelectFolderNode(IFileSystemItem fileSystemItem)
        {
            return new FolderIndicatorNode(fileSystemItem);
        }

        public IUploadNode CreateHubRootNode(RelativePath destination)
        {
            return new HubRootIndicatorNode(destination);
        }

        public IUploadNode CreateProjectNode(RelativePath destination)
        {
            return new ProjectRootIndicatorNode(destination);
        }
        
        /// <summary>
        /// Review folder nodes take their name from the mapping's destination path and get no icon.
        /// </summary>
        public IReviewUploadNode CreateReviewFolderNode(FileSystemMapping mapping)
        {
            return new ReviewFolderIndicatorNode(mapping);
        }

        public IReviewUploadNode CreateRelatedDataNode(FolderRelativePath destination)
        {
            return new RelatedDataRootIndicatorNode(destination);
        }

        /// <summary>
        /// Review file node. Its icon is looked up from the mapping's source path, so the source
        /// must be non-null here, unlike the virtual roots that pass a null source.
        /// </summary>
        public IReviewUploadNode CreateReviewUploadNode(FileSystemMapping mapping)
        {
            var icon = _fileIconRetriever.GetExtensionIcon(mapping.Source.Path);
            
            return new ReviewUploadNode(mapping, icon);
        }
    }
}

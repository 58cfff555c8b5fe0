/*
 * Creates the node kinds the upload wizard tree uses: selection nodes for files and folders,
 * connector root, hub and project nodes, and review nodes for mapped items, folders and related
 * data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal interface IUploadNodeFactory
    {
        IUploadNode CreateConnectorRootIndicatorNode(RelativePath cloudDestination, FolderPath localWorkspaceDestinationFolderPath);

        /// <summary>
        /// Status defaults to None and isSupportedFileType to true; replaceReferenceFunc is a
        /// FilePath-to-Task callback the node can await.
        /// </summary>
        ISelectUploadNode CreateSelectUploadNode(IFileSystemItem fileSystemItem,
            IEnumerable<FilePath> referencingParents,
            Func<FilePath, Task> replaceReferenceFunc,
            bool inInitialDataSet,
            ReferenceStatus status = ReferenceStatus.None,
            bool isSupportedFileType = true);

        ISelectUploadNode CreateSelectFolderNode(IFileSystemItem fileSystemItem);

        IUploadNode CreateHubRootNode(RelativePath destination);
        IUploadNode CreateProjectNode(RelativePath destination);
        IReviewUploadNode CreateReviewFolderNode(FileSystemMapping mapping);
        IReviewUploadNode CreateRelatedDataNode(FolderRelativePath destination);

        IReviewUploadNode CreateReviewUploadNode(FileSystemMapping mapping);
    }
}

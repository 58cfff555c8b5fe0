/*
 * Model behind the upload wizard. It holds an initial set of selected file system items and
 * expands them, using an Inventor project file, into a larger data set that can also report
 * missing references. It tracks which files are included and excluded, and uploads the result to a
 * cloud destination folder. Changes are signalled through parameterless events, except the
 * project-file-required event, which carries a bool, so listeners read the matching property when
 * an event fires.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IUploadDataModel
    {
        event Action CloudDestinationFolderPathChanged;
        event Action InventorProjectFileChanged;
        event Action<bool> InventorProjectFileRequiredChanged;
        event Action ExpandedDataSetChanged;
        event Action IncludedDataSetChanged;
        event Action InitialDataSetChanged;
        event Action CanAddToDriveChanged;

        bool CanAddToDrive { get; }
        FolderPath CloudDestinationFolderPath { get; }
        IReadOnlyList<IUploadItemCandidate> InitialDataSet { get; }

        void SetInitialDataSet(IEnumerable<IFileSystemItem> fileSystemItems);

        IEnumerable<IReadOnlyUploadItemCandidate> ExpandedDataSet { get; }

        IEnumerable<IReadOnlyUploadItemCandidate> MissingExpandedDataSet { get; }
        FolderPath SourceRootFolder { get; }

        /// <summary>
        /// Expand returns nothing, so callers read its outcome through the model's data set
        /// properties and change events; the token lets a long expansion be abandoned.
        /// </summary>
        void Expand(FilePath inventorProjectFilePath, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Maps string keys to candidate file paths found under folderPath, searching subfolders
        /// only when asked; IUploadWizardSettings keeps the matching subfolder preference.
        /// </summary>
        Dictionary<string, IEnumerable<FilePath>> GetAutoResolveFilesMap(FolderPath folderPath, bool includeSubFolders, System.Threading.CancellationToken cancellationToken);

        bool HasMissingReferences();
        int NumOfIncludedFiles { get; }
        bool HasExcludedFiles { get; }
        int NumOfExcludedFiles { get; }
        int NumOfMissingFiles { get; }
        bool HasRelatedData { get; set; }
        FilePath InventorProjectFilePath { get; }

        FolderRelativePath FolderRelativeDestination { get; }
        FolderRelativePath RelatedDataFolderRelativeDestination { get; }

        /// <summary>
        /// Reports progress through the IProgress argument and returns an AddToDriveResults, the
        /// same type the analytics interface takes.
        /// </summary>
        AddToDriveResults AddToDrive(IProgress<DriveDataSetProgress> progress, System.Threading.CancellationToken ct);

        void ReplaceReference(FilePath originalFile, FilePath newFile, System.Threading.CancellationToken ct);
        bool SetFileIncluded(IFileSystemPath path, bool isIncluded);
        FolderRelativePath GetRelatedDataFolderRelativeDestinationWithDriveHeader();
        void SetCloudDestination(FolderPath cloudDestinationFolderPath, bool isValid);
        bool IsSupportedFileType(IFileSystemItem fileSystemItem);
        bool IsInInitialDataSet(IFileSystemItem path);
    }
}

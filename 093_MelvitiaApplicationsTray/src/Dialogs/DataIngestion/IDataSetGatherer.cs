/*
 * Gathers the data set for ingestion. It finds the root folder of a set of paths, expands folders
 * into files and empty folders, and follows file references into a graph. ExpandSourceFiles
 * returns the top-level files together with a nested reference-expansion result. The project-file
 * lookup and the reference lookup each report through a Started, Completed and Faulted event
 * triple.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IDataSetGatherer
    {
        event EventHandler GetInventorProjectFileStarted;
        event EventHandler<GetInventorProjectFileCompletedEventArgs> GetInventorProjectFileCompleted;
        event EventHandler<ExceptionEventArgs> GetInventorProjectFileFaulted;
        event EventHandler GetReferencesStarted;
        event EventHandler<GetReferencesCompletedEventArgs> GetReferencesCompleted;
        event EventHandler<ExceptionEventArgs> GetReferencesFaulted;

        FolderPath GetRootFolder(IEnumerable<IFileSystemPath> paths);
        IExpandSourceFoldersResult ExpandSourceFolders(IEnumerable<IFileSystemPath> filesAndFolders, CancellationToken cancellationToken);
        /// <summary>
        /// existingInventorProjectFile defaults to null. The result's IsInventorProjectFileRequired
        /// and InventorProjectFile report the project-file outcome.
        /// </summary>
        IExpandFileReferencesResult ExpandFileReferences(FolderPath rootFolder, IEnumerable<FilePath> filesToAdd, CancellationToken cancellationToken, FilePath existingInventorProjectFile = null);
        IExpandSourceFilesResult ExpandSourceFiles(IEnumerable<IFileSystemPath> filesAndFolders, CancellationToken cancellationToken, FilePath inventorProjectFile = null);
        /// <summary>
        /// The Recursively and InDirectory variants differ in depth. shouldThrowLongPathException
        /// chooses whether an over-long path raises an exception.
        /// </summary>
        IReadOnlyCollection<FilePath> GetAllValidFilePathsRecursively(FolderPath folderPath, bool shouldThrowLongPathException, CancellationToken cancellationToken);
        IReadOnlyCollection<FilePath> GetAllValidFilePathsInDirectory(FolderPath folderPath, bool shouldThrowLongPathException, CancellationToken cancellationToken);
    }
}

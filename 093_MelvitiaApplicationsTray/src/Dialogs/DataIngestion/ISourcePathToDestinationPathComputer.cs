/*
 * Maps source files and folders to their destination paths. The dictionary forms are keyed by
 * source path and pair each source with its target. The collection forms return only the
 * destinations.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface ISourcePathToDestinationPathComputer
    {
        IReadOnlyDictionary<FilePath, FilePath> ComputeDestinationFilePathMap(IEnumerable<FilePath> sourceFilePaths);
        IReadOnlyDictionary<FolderPath, FolderPath> ComputeDestinationFolderPathMap(IEnumerable<FolderPath> sourceFolderPaths);
        IReadOnlyCollection<FilePath> ComputeDestinationFilePaths(IEnumerable<FilePath> sourceFilePaths);
        IReadOnlyCollection<FolderPath> ComputeDestinationFolderPaths(IEnumerable<FolderPath> sourceFolderPaths);
    }
}

using Autodesk.Common.IO;
using System.Collections.Generic;
using System.Threading;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// Separate this interface from DataIngestionSourceFile. This interface implementation should
    /// not be referenced anywhere except where we create the dialog.
    /// </summary>
    internal interface IFolderExpander
    {
        /// <summary>
        /// Same folder expansion the gatherer offers, without any reference following.
        /// </summary>
        IExpandSourceFoldersResult ExpandSourceFolders(IEnumerable<IFileSystemPath> filesAndFolders, CancellationToken cancellationToken);
        IReadOnlyCollection<FilePath> GetAllValidFilePathsRecursively(FolderPath folderPath, bool shouldThrowLongPathException, CancellationToken cancellationToken);
        IReadOnlyCollection<FilePath> GetAllValidFilePathsInDirectory(FolderPath folderPath, bool shouldThrowLongPathException, CancellationToken cancellationToken);
    }
}

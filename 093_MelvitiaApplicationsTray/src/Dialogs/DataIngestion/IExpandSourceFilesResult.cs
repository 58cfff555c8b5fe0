/*
 * Result of expanding sources: the top-level files, the root folder, the empty folders and the
 * nested reference-expansion result.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IExpandSourceFilesResult
    {
        IEnumerable<FilePath> TopLevelFiles { get; }
        FolderPath RootFolder { get; }
        IEnumerable<FolderPath> EmptyFolders { get; }
        IExpandFileReferencesResult ExpandFileReferencesResult { get; }
    }
}

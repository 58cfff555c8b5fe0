/*
 * Result of expanding folders: the files found and the empty folders found.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IExpandSourceFoldersResult
    {
        IEnumerable<FilePath> Files { get; }
        IEnumerable<FolderPath> EmptyFolders { get; }
    }
}

/*
 * Pairs the files found in expanded source folders with the empty folders found there; both lists
 * are required, and a null one throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class ExpandSourceFoldersResult : IExpandSourceFoldersResult
    {
        public ExpandSourceFoldersResult(IEnumerable<FilePath> files, IEnumerable<FolderPath> emptyFolders)
        {
            Files = files ?? throw new ArgumentNullException(nameof(files));
            EmptyFolders = emptyFolders ?? throw new ArgumentNullException(nameof(emptyFolders));
        }

        public IEnumerable<FilePath> Files { get; }

        public IEnumerable<FolderPath> EmptyFolders { get; }
    }
}

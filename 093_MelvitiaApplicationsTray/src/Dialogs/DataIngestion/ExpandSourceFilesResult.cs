/*
 * Immutable result of expanding the chosen sources: top-level files, empty folders, a root folder
 * and the reference expansion result. Every constructor argument is required, and a null one
 * throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class ExpandSourceFilesResult : IExpandSourceFilesResult
    {
        /// <summary>
        /// Shared empty result with no files, no folders, an empty graph and no errors. Its root is
        /// the process's current directory at the time the type is initialized.
        /// DataIngestionModel.IsEmpty recognizes only this very instance.
        /// </summary>
        public static readonly ExpandSourceFilesResult Empty = new ExpandSourceFilesResult(
            Array.Empty<FilePath>(), Array.Empty<FolderPath>(), new FolderPath(Path.GetFullPath(".")),
            new ExpandFileReferencesResult(new LocalFileGraph(), false, null, Array.Empty<string>()));

        public ExpandSourceFilesResult(IEnumerable<FilePath> topLevelFiles, IEnumerable<FolderPath> emptyFolders, FolderPath rootFolder, IExpandFileReferencesResult expandFileReferencesResult)
        {
            TopLevelFiles = topLevelFiles ?? throw new ArgumentNullException(nameof(topLevelFiles));
            RootFolder = rootFolder ?? throw new ArgumentNullException(nameof(rootFolder));
            EmptyFolders = emptyFolders ?? throw new ArgumentNullException(nameof(emptyFolders));
            ExpandFileReferencesResult = expandFileReferencesResult ?? throw new ArgumentNullException(nameof(expandFileReferencesResult));
        }

        public IEnumerable<FilePath> TopLevelFiles { get; }

        public FolderPath RootFolder { get; }

        public IEnumerable<FolderPath> EmptyFolders { get; }

        public IExpandFileReferencesResult ExpandFileReferencesResult { get; }
    }
}

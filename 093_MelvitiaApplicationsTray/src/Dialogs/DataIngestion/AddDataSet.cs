/*
 * Immutable value object describing a data set to add: the folders to create and the files to
 * copy. Both collections pass through Check.IsNotNull in the constructor and are then exposed
 * read-only.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class AddDataSet
    {
        public AddDataSet(IEnumerable<FolderPath> foldersToCreatePaths, IEnumerable<AddDataSetFileToCopy> filesToCopy)
        {
            Check.IsNotNull(foldersToCreatePaths, nameof(foldersToCreatePaths));
            Check.IsNotNull(filesToCopy, nameof(filesToCopy));

            FoldersToCreatePaths = foldersToCreatePaths;
            FilesToCopy = filesToCopy;
        }

        public IEnumerable<FolderPath> FoldersToCreatePaths { get; }
        public IEnumerable<AddDataSetFileToCopy> FilesToCopy { get; }
    }
}

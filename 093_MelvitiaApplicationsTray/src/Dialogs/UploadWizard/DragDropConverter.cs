using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Reads the files and folders dropped from Explorer; a drop that holds no file list gives null.
    /// </summary>
    internal sealed class DragDropConverter : IDragDropConverter
    {
        public IReadOnlyCollection<IFileSystemPath> GetFileDropPaths(IDataObject dataObject)
        {
            if (dataObject?.GetDataPresent(DataFormats.FileDrop) != true
                || dataObject.GetData(DataFormats.FileDrop) is not string[] droppedPaths)
            {
                return null!;
            }

            return droppedPaths
                .Select(path => System.IO.Directory.Exists(path) ? (IFileSystemPath)new FolderPath(path) : new FilePath(path))
                .ToList();
        }
    }
}

/*
 * Extracts file system paths from a WPF drag-and-drop data object.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;
using System.Windows;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IDragDropConverter
    {
        IReadOnlyCollection<IFileSystemPath> GetFileDropPaths(IDataObject dataObject);
    }
}

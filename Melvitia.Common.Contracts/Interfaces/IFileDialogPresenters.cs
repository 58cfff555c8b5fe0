using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IFileDialogPresenters
{
    IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, FolderPath initialDirectory = null);

    IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, string caption, FolderPath initialDirectory = null);

    FilePath ShowSaveFileDialog(string defaultExtension, string fileFilter);

    FolderPath ShowFolderBrowserDialog(string description, FolderPath selectedPath = null);

    FolderPath ShowFolderBrowserDialogInVirtualLocation(string description, FolderPath selectedPath, FolderPath virtualLocation);
}

using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The standard open, save and folder dialogs; a cancelled dialog gives no path.</summary>
public interface IFileDialogs
{
    IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, FolderPath? initialDirectory = null);

    IEnumerable<FilePath> ShowOpenFileDialog(bool multiselect, bool checkFileExists, string filter, string caption, FolderPath? initialDirectory = null);

    FilePath ShowSaveFileDialog(string defaultExtension, string fileFilter);

    FolderPath ShowFolderBrowserDialog(string description, FolderPath? selectedPath = null);

    FolderPath ShowFolderBrowserDialogInVirtualLocation(string description, FolderPath selectedPath, FolderPath virtualLocation);
}

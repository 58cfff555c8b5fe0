/*
 * Shows the file pickers used during data ingestion. They pick several source files, one
 * destination folder and one project file, and they pick a replacement reference when given the
 * original path.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IDataIngestionFileDialogPresenters
    {
        IEnumerable<FilePath> ShowSourceSelectionDialog();
        FolderPath ShowDestinationSelectionDialog();
        FilePath ShowInventorProjectSelectionDialog();
        FilePath ShowFindNewReferenceSelectionDialog(FileSystemPath originalFilePath);
    }
}

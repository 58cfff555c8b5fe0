/*
 * Computes a related-data folder path, relative to the drive root, from the source paths and the
 * target folder.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IRelatedDataFolderLocator
    {
        FolderRelativePath GetRelatedDataFolderRelativeToDriveRoot(IEnumerable<IFileSystemPath> sourceFileSystemPaths, FolderPath targetFolderPath);
    }
}

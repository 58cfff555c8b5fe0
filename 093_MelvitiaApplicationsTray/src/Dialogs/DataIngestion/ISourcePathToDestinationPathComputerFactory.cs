/*
 * Creates a path computer fixed to a source root, target folder, target root and related-data
 * folder relative to that root.
 */
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface ISourcePathToDestinationPathComputerFactory
    {
        ISourcePathToDestinationPathComputer Create(FolderPath sourceRootFolderPath
            , FolderPath targetFolderPath
            , FolderPath targetRootPath
            , FolderRelativePath targetRelatedDataFolderRelativeToRoot);
    }
}

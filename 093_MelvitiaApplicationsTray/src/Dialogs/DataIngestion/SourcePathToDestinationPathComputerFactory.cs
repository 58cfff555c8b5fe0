/*
 * Builds a SourcePathToDestinationPathComputer from the four paths, passing them on unchanged;
 * null checks happen in its constructor, and callers see only the interface.
 */
using Autodesk.Common.IO;
namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class SourcePathToDestinationPathComputerFactory
        : ISourcePathToDestinationPathComputerFactory
    {
        public ISourcePathToDestinationPathComputer Create(FolderPath sourceRootFolderPath, FolderPath targetFolderPath, FolderPath targetRootPath, FolderRelativePath targetRelatedDataFolderRelativeToRoot)
            => new SourcePathToDestinationPathComputer(sourceRootFolderPath, targetFolderPath, targetRootPath, targetRelatedDataFolderRelativeToRoot);
    }
}

/*
 * Creates an IRelatedDataFolderLocator for a given read-only mounted drive.
 */
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs
{
    internal interface IRelatedDataFolderLocatorFactory
    {
        IRelatedDataFolderLocator CreateRelatedDataFolderLocator(IReadOnlyMountedDrive mountedDrive);
    }
}

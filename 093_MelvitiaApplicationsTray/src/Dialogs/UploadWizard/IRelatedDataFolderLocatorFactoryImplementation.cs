using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Builds the related data folder locator of one drive type.
    /// </summary>
    internal interface IRelatedDataFolderLocatorFactoryImplementation
    {
        IRelatedDataFolderLocator CreateRelatedDataFolderLocator(IReadOnlyMountedDrive mountedDrive);
    }
}

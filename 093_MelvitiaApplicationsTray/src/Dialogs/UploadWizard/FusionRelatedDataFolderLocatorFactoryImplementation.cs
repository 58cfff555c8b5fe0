/*
 * Creates a FusionRelatedDataFolderLocator for each mounted drive given; it keeps no state, so
 * each call yields a new locator with its own root.
 */
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class FusionRelatedDataFolderLocatorFactoryImplementation : IRelatedDataFolderLocatorFactoryImplementation
    {
        public IRelatedDataFolderLocator CreateRelatedDataFolderLocator(IReadOnlyMountedDrive mountedDrive)
            => new FusionRelatedDataFolderLocator(mountedDrive);
    }
}

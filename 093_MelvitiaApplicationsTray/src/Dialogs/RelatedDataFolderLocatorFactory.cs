/*
 * Creates a related-data folder locator for a mounted drive by choosing an implementation by drive
 * type. The drive's settings supply the type string, the injected selector returns the matching
 * implementation factory, and the creation call is passed on to that factory.
 */
using System.Diagnostics.CodeAnalysis;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.Core;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    internal sealed class RelatedDataFolderLocatorFactory : IRelatedDataFolderLocatorFactory
    {
        private readonly IDriveTypeServiceSelector<IRelatedDataFolderLocatorFactoryImplementation>
            relatedDataFolderLocatorFactoryImplementationSelector;

        public RelatedDataFolderLocatorFactory(
            IDriveTypeServiceSelector<IRelatedDataFolderLocatorFactoryImplementation>
                relatedDataFolderLocatorFactoryImplementationSelector)
        {
            // A null selector is rejected at construction, so CreateRelatedDataFolderLocator can
            // use it without a check.
            this.relatedDataFolderLocatorFactoryImplementationSelector =
                relatedDataFolderLocatorFactoryImplementationSelector ??
                throw new System.ArgumentNullException(nameof(relatedDataFolderLocatorFactoryImplementationSelector));
        }

        public IRelatedDataFolderLocator CreateRelatedDataFolderLocator(IReadOnlyMountedDrive mountedDrive)
        {
            string driveType = mountedDrive.Settings.DriveType;
            // The returned locator comes entirely from the implementation chosen for this drive
            // type.
            return relatedDataFolderLocatorFactoryImplementationSelector.Select(driveType).CreateRelatedDataFolderLocator(mountedDrive);
        }
    }
}

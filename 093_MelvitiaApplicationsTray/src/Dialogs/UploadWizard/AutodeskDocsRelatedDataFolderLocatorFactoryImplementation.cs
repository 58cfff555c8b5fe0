/*
 * Builds related-data folder locators by passing each mounted drive, with one file system object
 * shared by all locators it creates, to AutodeskDocsRelatedDataFolderLocator.
 */
using System;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class AutodeskDocsRelatedDataFolderLocatorFactoryImplementation : IRelatedDataFolderLocatorFactoryImplementation
    {
        private readonly IFileSystem fileSystem;

        public AutodeskDocsRelatedDataFolderLocatorFactoryImplementation(IFileSystem fileSystem)
        {
            // A null file system fails here, at construction, not later when a locator is built.
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public IRelatedDataFolderLocator CreateRelatedDataFolderLocator(IReadOnlyMountedDrive mountedDrive)
            => new AutodeskDocsRelatedDataFolderLocator(mountedDrive, fileSystem);
    }
}

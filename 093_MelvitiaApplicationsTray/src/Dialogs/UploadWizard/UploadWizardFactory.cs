/*
 * Builds upload wizards and their parts. CreateUploadWizard creates a fresh data model from the
 * injected factories and wraps the optional source paths and destination into initial data. It
 * then builds the view model with the descriptor factory's page descriptors and returns a window
 * bound to it. Before the window exists, UploadWizardViewModelCreated is raised with the new view
 * model, so subscribers can hook events such as UploadCompleted. Every call gets its own data
 * model and view model, while the injected services are shared.
 */
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Core.Drive;
using Melvitia.Core.Filter;
using Melvitia.Common.Utilities.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    [ExcludeFromCodeCoverage]
    internal sealed class UploadWizardFactory : IUploadWizardFactory
    {
        /// <summary>
        /// The gatherer and graph factories build the gatherer, the message box and page descriptor
        /// factories feed the view model, and the rest go straight into the data model.
        /// </summary>
        private readonly IDataSetGathererFactory dataSetGathererFactory;
        private readonly IDriveDataSetAdderFactory driveDataSetAdderFactory;
        private readonly IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory;
        private readonly IMessageBoxBuilderFactory messageBoxBuilderFactory;
        private readonly IPageDescriptorFactory pageDescriptorFactory;
        private readonly IDriveSelector driveSelector;
        private readonly IFileSystemItemFactory fileSystemItemFactory;
        private readonly IFileNameFilter fileNameFilter;
        private readonly IGraphFactory graphFactory;

        public UploadWizardFactory(
            IDataSetGathererFactory dataSetGathererFactory,
            IDriveDataSetAdderFactory driveDataSetAdderFactory,
            IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory,
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IPageDescriptorFactory pageDescriptorFactory,
            IDriveSelector driveSelector,
            IFileSystemItemFactory fileSystemItemFactory,
            IFileNameFilter fileNameFilter,
            IGraphFactory graphFactory)
        {
            // Every dependency is required; the first null one found throws ArgumentNullException.
            this.dataSetGathererFactory = dataSetGathererFactory ?? throw new ArgumentNullException(nameof(dataSetGathererFactory));
            this.driveDataSetAdderFactory = driveDataSetAdderFactory ?? throw new ArgumentNullException(nameof(driveDataSetAdderFactory));
            this.relatedDataFolderLocatorFactory = relatedDataFolderLocatorFactory ?? throw new ArgumentNullException(nameof(relatedDataFolderLocatorFactory));
            this.messageBoxBuilderFactory = messageBoxBuilderFactory ?? throw new ArgumentNullException(nameof(messageBoxBuilderFactory));
            this.pageDescriptorFactory = pageDescriptorFactory ?? throw new ArgumentNullException(nameof(pageDescriptorFactory));
            this.driveSelector = driveSelector ?? throw new ArgumentNullException(nameof(driveSelector));
            this.fileSystemItemFactory = fileSystemItemFactory ?? throw new ArgumentNullException(nameof(fileSystemItemFactory));
            this.fileNameFilter = fileNameFilter ?? throw new ArgumentNullException(nameof(fileNameFilter));
            this.graphFactory = graphFactory ?? throw new ArgumentNullException(nameof(graphFactory));
        }

        public IUploadDataModel CreateUploadDataModel()
        {
            // A new settings object and a new gatherer are created on each call.
            var gathererSettings = new DataSetGathererSettings(true);

            return new UploadDataModel(
                dataSetGathererFactory.CreateGatherer(gathererSettings, graphFactory),
                driveDataSetAdderFactory,
                relatedDataFolderLocatorFactory,
                driveSelector,
                fileSystemItemFactory,
                fileNameFilter);
        }

        /// <summary>
        /// Both arguments may be left null; they are passed unchanged into InitialData.
        /// </summary>
        public UploadWizard CreateUploadWizard(FolderPath? destinationPath = null, IEnumerable<IFileSystemPath>? sourcePaths = null)
        {
            var dataModel = CreateUploadDataModel();
            var initialData = new InitialData(sourcePaths, destinationPath);

            var uploadWizardViewModel = CreateUploadWizardViewModel(initialData, dataModel);

            return new UploadWizard(uploadWizardViewModel);
        }
        private UploadWizardViewModel CreateUploadWizardViewModel(
            InitialData initialData,
            IUploadDataModel uploadDataModel)
        {
            // The view model subscribes to ViewModelCreated on whatever descriptors this returns.
            IPageDescriptor[]? pageDescriptors = pageDescriptorFactory.CreatePageDescriptors();
            var uploadWizardViewModel = new UploadWizardViewModel(initialData, uploadDataModel, messageBoxBuilderFactory, pageDescriptors);

            // Raised after the view model is fully constructed, including its page items, and
            // before it is wrapped in a window.
            UploadWizardViewModelCreated?.Invoke(uploadWizardViewModel);

            return uploadWizardViewModel;
        }

        public event Action<UploadWizardViewModel>? UploadWizardViewModelCreated;
    }
}

/*
 * Creates the review page view model for the upload wizard from the node factory, file system item
 * factory and review utilities it holds. It also hooks the model's duplicate-node event to a
 * warning log.
 */
using System;
using System.Threading;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class ReviewPageViewModelFactory : IReviewPageViewModelFactory
    {
        private readonly IUploadNodeFactory uploadNodeFactory;
        private readonly IFileSystemItemFactory fileSystemItemFactory;
        private readonly IReviewUploadNodeUtilities reviewUploadNodeUtilities;
        private readonly ILogger logger;

        public ReviewPageViewModelFactory(IUploadNodeFactory uploadNodeFactory, IFileSystemItemFactory fileSystemItemFactory,
            IReviewUploadNodeUtilities reviewUploadNodeUtilities, ILogger logger)
        {
            this.uploadNodeFactory = uploadNodeFactory ?? throw new ArgumentNullException(nameof(uploadNodeFactory));
            this.fileSystemItemFactory = fileSystemItemFactory ?? throw new ArgumentNullException(nameof(fileSystemItemFactory));
            this.reviewUploadNodeUtilities = reviewUploadNodeUtilities ?? throw new ArgumentNullException(nameof(reviewUploadNodeUtilities));
            // All four dependencies are required; a null one throws at construction.
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Each call builds a new ReviewPageViewModel over the given upload data model, so each
        /// view model has its own subscription.
        /// </summary>
        public IPageViewModel CreateViewModel(IInitialData initialData, IUploadDataModel uploadDataModel, CancellationToken ct)
        {
            var viewModel = new ReviewPageViewModel(uploadDataModel, uploadNodeFactory, fileSystemItemFactory, reviewUploadNodeUtilities);
            // Duplicate nodes are not an error here: the attempt is only logged, with the node's
            // key value, as a warning through the factory's logger.
            viewModel.DuplicateNodeAddAttempted += node =>
            {
                logger.Log(LogType.Warning, "A node with duplicate primary key `{PrimaryKey}` was found and ignored found and ignored when updating the binding node collection of Review Tree List", node.KeyValue);
            };
            return viewModel;
        }
    }
}

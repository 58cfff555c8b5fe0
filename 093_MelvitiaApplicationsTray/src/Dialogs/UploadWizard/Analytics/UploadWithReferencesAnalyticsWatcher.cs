/*
 * Attaches analytics to wizard view models as their factories create them. Select pages report
 * their selection state when they are completing. The wizard reports upload results when an upload
 * completes, but only if it succeeded, and then always reports the success flag. Subscribing to
 * the factory creation events means only view models created after this constructor runs are
 * tracked.
 */
using Autodesk.Extensions;
using Autodesk.Common.Exceptions;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using System.Linq;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics
{
    /// <summary>
    /// The Upload with reference dialog analytics feature.
    /// </summary>
    internal sealed class UploadWithReferencesAnalyticsWatcher
    {
        private readonly IUploadWithReferencesAnalytics _uploadWithReferencesAnalytics;

        public UploadWithReferencesAnalyticsWatcher(
            ISelectPageViewModelFactory selectPageViewModelFactory,
            IUploadWizardFactory uploadWizardFactory,
            IUploadWithReferencesAnalytics uploadWithReferencesAnalytics)
        {
            Check.IsNotNull(selectPageViewModelFactory, nameof(selectPageViewModelFactory));
            Check.IsNotNull(uploadWizardFactory, nameof(uploadWizardFactory));
            Check.IsNotNull(uploadWithReferencesAnalytics, nameof(uploadWithReferencesAnalytics));

            _uploadWithReferencesAnalytics = uploadWithReferencesAnalytics;

            selectPageViewModelFactory.SelectPageViewModelCreated += OnSelectPageViewModelCreated;
            uploadWizardFactory.UploadWizardViewModelCreated += OnUploadWizardViewModelCreated;
        }

        private void OnUploadWizardViewModelCreated(UploadWizardViewModel model)
        {
            // Handler added for each wizard view model the factory creates.
            model.UploadCompleted += OnUploadCompleted;
        }

        private void OnUploadCompleted(UploadCompletedEventArgs args)
        {
            // AddToDriveResults and the data model are read only on success, so a failed upload
            // sends just the success flag below.
            if (args.Success)
            {
                var hasRelatedData = args.UploadDataModel.HasRelatedData;
                _uploadWithReferencesAnalytics.TrackAddToDriveResults(args.AddToDriveResults, hasRelatedData);
            }

            // Sent on every completion, after the results events when the upload succeeded.
            _uploadWithReferencesAnalytics.TrackAddToDriveSucceed(args.Success);
        }

        private void OnSelectPageViewModelCreated(SelectPageViewModel model)
        {
            model.PageCompleting += OnSelectPageCompleting;
        }

        private void OnSelectPageCompleting(IUploadDataModel dataModel, System.Collections.Generic.IEnumerable<ISelectUploadNode> selectCandidateNodes)
        {
            // True if any candidate node is not a supported file type. An empty set of candidates
            // gives false.
            var isUnsupportedFileIncluded = selectCandidateNodes.Any(s => !s.IsSupportedFileType);
            _uploadWithReferencesAnalytics.TrackSelectUploadData(dataModel, isUnsupportedFileIncluded);
        }
    }
}

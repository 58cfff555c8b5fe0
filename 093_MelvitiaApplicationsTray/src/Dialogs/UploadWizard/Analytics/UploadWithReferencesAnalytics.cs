/*
 * Turns upload-with-references wizard activity into analytics calls on the injected IAnalytics.
 * Each event-tracking method builds an AnalyticsEvent in the "UploadWithReferences" category.
 * Boolean dimensions are stored as invariant-culture strings such as "True" or "False", and counts
 * go into custom metrics before the event is sent. Review results also emit one extra
 * "AddFilesToDrive" event for each distinct lowercase extension among the copied files. The two
 * watcher classes call these methods from their event handlers.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Applications.Tray.Presenters;
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics
{
    internal sealed class UploadWithReferencesAnalytics : IUploadWithReferencesAnalytics
    {
        /// <summary>
        /// Command name handed to RecordCommand; the invocation source is sent alongside it.
        /// </summary>
        private const string UploadWithReferenceCommandName = "UploadWithReferenceCmd";

        /// <summary>
        /// Category shared by every AnalyticsEvent this class sends.
        /// </summary>
        private const string UploadWizardCategory = "UploadWithReferences";

        private readonly Common.Contracts.Interfaces.IAnalytics analytics;

        public UploadWithReferencesAnalytics(Common.Contracts.Interfaces.IAnalytics analytics)
        {
            this.analytics = analytics ?? throw new ArgumentNullException(nameof(analytics));
        }

        /// <summary>
        /// Sends one review event carrying the related-data flag and the copied-file count, then
        /// one event per distinct extension. For example, copied files A.DWG, b.dwg and c.pdf
        /// produce a review event with count 3, followed by two extension events: one for dwg and
        /// one for pdf.
        /// </summary>
        public void TrackAddToDriveResults(AddToDriveResults addToDriveResults, bool hasRelatedData)
        {
            var analyticsEvent = new AnalyticsEvent(
                UploadWizardCategory,
                "UploadWithReferencesReview",
                string.Empty);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.UploadWithReferencesHasRelatedData] =
                hasRelatedData.ToString(CultureInfo.InvariantCulture);

            // Count() enumerates FilesCopied here, and the loop below enumerates it a second time
            // to collect extensions.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.NumberOfFilesInUploadWithReferenceSet] =
                addToDriveResults.FilesCopied.Count();

            analytics.TrackEvent(analyticsEvent);

            // Each extension gets its own event, so the per-type totals come from counting events
            // rather than from a single metric.
            foreach (var extension in GetFileExtensions(addToDriveResults.FilesCopied.Select(file => file.SourcePath)))
            {
                var fileTypeEvent = new AnalyticsEvent(
                    UploadWizardCategory,
                    "AddFilesToDrive",
                    string.Empty);

                fileTypeEvent.CustomDimensions[AnalyticsCustomDimensions.AddToDriveWizardFileExtension] = extension;
                analytics.TrackEvent(fileTypeEvent);
            }
        }

        /// <summary>
        /// Uses the same "AddFilesToDrive" action as the per-extension events. This event carries
        /// the success dimension instead of an extension.
        /// </summary>
        public void TrackAddToDriveSucceed(bool isUploadSucceed)
        {
            var analyticsEvent = new AnalyticsEvent(
                UploadWizardCategory,
                "AddFilesToDrive",
                string.Empty);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.AddToDriveWizardAddFilesWasSucceed] =
               isUploadSucceed.ToString(CultureInfo.InvariantCulture);

            analytics.TrackEvent(analyticsEvent);
        }

        /// <summary>
        /// The enum member's name, such as "DragDrop", becomes the command's second argument.
        /// </summary>
        public void TrackUploadWithReferenceCommand(InvokeWizardDialogSource source)
        {
            analytics.RecordCommand(
                UploadWithReferenceCommandName,
                source.ToString());
        }

        /// <summary>
        /// Records the state of the select page as it completes. The unsupported-file flag comes
        /// from the caller. The missing-reference and excluded-file flags and their counts are read
        /// from the data model.
        /// </summary>
        public void TrackSelectUploadData(IUploadDataModel uploadDataModel, bool isUnsupportedFileIncluded)
        {
            var analyticsEvent = new AnalyticsEvent(
                UploadWizardCategory,
                "UploadWithReferencesSelect",
                string.Empty);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.UploadWizardSelectIsUnsupportedFileIncluded] =
               isUnsupportedFileIncluded.ToString(CultureInfo.InvariantCulture);

            var hasMissingReferences = uploadDataModel.HasMissingReferences();

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.UploadWizardSelectHasMissingReferences] =
               hasMissingReferences.ToString(CultureInfo.InvariantCulture);

            var hasExcludedFiles = uploadDataModel.HasExcludedFiles;

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.UploadWizardSelectHasExcludedFileTypes] =
               hasExcludedFiles.ToString(CultureInfo.InvariantCulture);

            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.UploadWizardSelectMissingFilesCount] =
               uploadDataModel.NumOfMissingFiles;

            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.UploadWizardSelectExcludedFilesCount] =
               uploadDataModel.NumOfExcludedFiles;

            analytics.TrackEvent(analyticsEvent);
        }

        /// <summary>
        /// Maps each path to its extension and drops results that are null or empty. It then
        /// lowercases invariantly and only afterwards removes duplicates, so the extensions of
        /// A.DWG and b.dwg collapse to one entry.
        /// </summary>
        private static IEnumerable<string> GetFileExtensions(IEnumerable<IFileSystemPath> fileSystemPaths)
        {
            List<string> extensionList = new List<string>();
            extensionList.AddRange(
                fileSystemPaths
                    .Select(Melvitia.Common.Utilities.IO.PathMethods.GetFileExtension)
                    .Where(extension => !string.IsNullOrEmpty(extension))
                    .Select(extension => extension.ToLowerInvariant())
                    .Distinct());

            // The list is filled eagerly, so callers get a fixed snapshot, and the read-only
            // wrapper stops them from adding to it.
            return extensionList.AsReadOnly();
        }
    }
}

/*
 * Turns project-selection dialog activity and migration results into analytics events sent through
 * an IAnalytics instance. Every Track method builds its event through NewEvent, which fixes the
 * category and puts a total count into metric slot 0. The method then fills further metric slots
 * and sends the event. The constructor subscribes to the migration reporter's status event, and
 * the handler forwards only Failed or Completed statuses to TrackMigrationCompleted. Dispose
 * removes that subscription, so call it when the instance is finished; until then the reporter
 * holds a delegate to this object and keeps raising events into it.
 */
using System;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Migrations;
using Melvitia.Core.Migrations.CWMigration;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection.Analytics
{
    internal sealed class ProjectSelectionAnalytics : IProjectSelectionAnalytics, IDisposable
    {
        public ProjectSelectionAnalytics(IAnalytics analytics, ICWMigrationReporter migrationReporter)
        {
            _analytics = analytics;
            _migrationReporter = migrationReporter;

            // From here until Dispose runs, the reporter's event list holds a reference to this
            // instance.
            _migrationReporter.MigrationStatusChanged += OnMigrationStatusChanged;
        }

        private void OnMigrationStatusChanged(object sender, CWMigrationStatusChangedEventArgs e)
        {
            // Only the two end states produce an event, and any other status returns without
            // tracking. A Failed status is still recorded through TrackMigrationCompleted, with
            // the succeeded and total counts taken from the event args.
            if (e.Status != MigrationStatus.Failed && e.Status != MigrationStatus.Completed)
            {
                return;
            }

            // e.Total lands in metric slot 0, the slot that other events in this class use for the
            // project count.
            TrackMigrationCompleted(e.DriveType, e.Succeeded, e.Total);
        }

        public void Dispose()
        {
            _migrationReporter.MigrationStatusChanged -= OnMigrationStatusChanged;
        }

        // ------------------------------------------------------------------
        // Project selection dialog

        public void TrackDialogOpened(int totalProjectsAvailable)
        {
            _analytics.TrackEvent(
                NewEvent(
                    eventName: "ProjectSelectDialogOpened",
                    totalProjectsAvailable: totalProjectsAvailable));
        }

        public void TrackDialogClosed(
            ProjectSelectDlgClosedBy closeAction,
            int selectedProjectCount,
            int archivedCount,
            int unavailableCount,
            int totalProjectsAvailable)
        {
            // The close action's enum name becomes the event label.
            var e = NewEvent(
                eventName: "ProjectSelectDialogClosed",
                totalProjectsAvailable: totalProjectsAvailable,
                label: closeAction.ToString());

            // Slots 1 to 3 hold the selected, archived and unavailable counts. The Archived and
            // Unavailable events below reuse the same slots for the same counts.
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = selectedProjectCount;
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics2] = archivedCount;
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics3] = unavailableCount;

            _analytics.TrackEvent(e);
        }

        public void TrackSearchUsed(int searchQueryLength, int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectSelectSearchUsed",
                totalProjectsAvailable: totalProjectsAvailable);

            // Slot 4 carries the query length in both search events.
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics4] = searchQueryLength;

            _analytics.TrackEvent(e);
        }

        public void TrackSearchNoResults(int searchQueryLength, int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectSelectSearchNoResults",
                totalProjectsAvailable: totalProjectsAvailable);

            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics4] = searchQueryLength;
            // Slot 5 is always 0 here. This slot and the event name are the only things that set
            // this event apart from the search-used event.
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics5] = 0;

            _analytics.TrackEvent(e);
        }

        public void TrackSelectAllClicked(int resultingSelectedCount, int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectSelectAllClicked",
                totalProjectsAvailable: totalProjectsAvailable);

            // Slot 1 holds the selection count after select-all has been applied.
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = resultingSelectedCount;

            _analytics.TrackEvent(e);
        }

        public void TrackDeselectAllClicked(int selectedCountBeforeDeselect, int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectDeselectAllClicked",
                totalProjectsAvailable: totalProjectsAvailable);

            // Slot 1 holds the count taken before the selection is cleared, not the count after
            // it.
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = selectedCountBeforeDeselect;

            _analytics.TrackEvent(e);
        }

        public void TrackFilterToggled(
            ProjectSelectDlgFilterState toggledTo,
            int totalProjectsAvailable)
        {
            // The filter state's enum name is sent as the label.
            _analytics.TrackEvent(
                NewEvent(
                    eventName: "ProjectSelectFilterToggled",
                    totalProjectsAvailable: totalProjectsAvailable,
                    label: toggledTo.ToString()));
        }

        // ------------------------------------------------------------------
        // Archived & Unavailable

        public void TrackArchivedProjectsDisplayed(
            int selectedProjectCount,
            int archivedCount,
            int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectArchivedDisplayed",
                totalProjectsAvailable: totalProjectsAvailable);

            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = selectedProjectCount;
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics2] = archivedCount;

            _analytics.TrackEvent(e);
        }

        public void TrackUnavailableProjectsDisplayed(
            int selectedProjectCount,
            int unavailableCount,
            int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectUnavailableDisplayed",
                totalProjectsAvailable: totalProjectsAvailable);

            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = selectedProjectCount;
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics3] = unavailableCount;

            _analytics.TrackEvent(e);
        }

        public void TrackArchivedProjectDeselected(int remainingSelectedCount, int archivedCount, int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectArchivedDeselected",
                totalProjectsAvailable: totalProjectsAvailable);

            // Slot 1 holds the number of items still selected after the removal.
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = remainingSelectedCount;
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics2] = archivedCount;

            _analytics.TrackEvent(e);
        }

        public void TrackUnavailableProjectDeselected(int remainingSelectedCount, int unavailableCount, int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectUnavailableDeselected",
                totalProjectsAvailable: totalProjectsAvailable);

            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = remainingSelectedCount;
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics3] = unavailableCount;

            _analytics.TrackEvent(e);
        }

        // ------------------------------------------------------------------
        // Limit Exceeded

        public void TrackLimitExceeded(int selectedProjectCount, int totalProjectsAvailable)
        {
            var e = NewEvent(
                eventName: "ProjectSelectionLimitExceeded",
                totalProjectsAvailable: totalProjectsAvailable);

            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = selectedProjectCount;

            _analytics.TrackEvent(e);
        }

        // ------------------------------------------------------------------
        // Migration

        public void TrackMigrationCompleted(string driveType, int succeeded, int total)
        {
            // The total migrated count goes into slot 0 through the totalProjectsAvailable
            // parameter.
            var e = NewEvent(
                eventName: "CWMigrationCompleted",
                totalProjectsAvailable: total);

            // The drive type string goes in dimension 2 and the succeeded count in slot 1. For
            // example, 3 of 5 migrated gives slot 0 = 5 and slot 1 = 3.
            e.CustomDimensions[AnalyticsCustomDimensions.CustomDimension2] = driveType;
            e.CustomMetrics[AnalyticsCustomMetrics.CustomMetrics1] = succeeded;

            _analytics.TrackEvent(e);
        }

        // ------------------------------------------------------------------

        private static AnalyticsEvent NewEvent(
            string eventName,
            int totalProjectsAvailable,
            string label = "")
        {
            // Sets the category to "Project Management" and uses an empty label unless one is
            // passed. The nested initializer writes slot 0 into the CustomMetrics dictionary that
            // the AnalyticsEvent constructor already created, and callers add their slots to that
            // same dictionary before sending.
            return new AnalyticsEvent("Project Management", eventName, label)
            {
                CustomMetrics =
                {
                    [AnalyticsCustomMetrics.CustomMetrics0] = totalProjectsAvailable
                }
            };
        }

        /// <summary>
        /// The sink that receives every event built in this class.
        /// </summary>
        private readonly IAnalytics _analytics;
        /// <summary>
        /// The reporter is kept so that Dispose can unsubscribe from the same instance it
        /// subscribed to.
        /// </summary>
        private readonly ICWMigrationReporter _migrationReporter;
    }
}

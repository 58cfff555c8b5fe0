namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection.Analytics
{
    /// <summary>
    /// Records what happens in the project selection dialog.
    /// </summary>
    public interface IProjectSelectionAnalytics
    {
        /// <summary>Fires when the dialog opens.</summary>
        void TrackDialogOpened(int totalProjectsAvailable);

        /// <summary>
        /// Fires when the dialog closes, with the close action and the selection breakdown.
        /// </summary>
        void TrackDialogClosed(
            ProjectSelectDlgClosedBy closeAction,
            int selectedProjectCount,
            int archivedCount,
            int unavailableCount,
            int totalProjectsAvailable);

        /// <summary>A non-empty search query is applied.</summary>
        void TrackSearchUsed(int searchQueryLength, int totalProjectsAvailable);

        /// <summary>
        /// A search is applied and matches nothing. Length only, never the query text.
        /// </summary>
        void TrackSearchNoResults(int searchQueryLength, int totalProjectsAvailable);

        /// <summary>
        /// The button that selects the filtered projects was clicked.
        /// </summary>
        void TrackSelectAllClicked(int resultingSelectedCount, int totalProjectsAvailable);

        /// <summary>
        /// The button that deselects the filtered projects was clicked.
        /// </summary>
        void TrackDeselectAllClicked(int selectedCountBeforeDeselect, int totalProjectsAvailable);

        /// <summary>The filter was toggled on or off.</summary>
        void TrackFilterToggled(ProjectSelectDlgFilterState toggledTo, int totalProjectsAvailable);

        /// <summary>
        /// Archived projects are displayed.
        /// </summary>
        void TrackArchivedProjectsDisplayed(
            int selectedProjectCount,
            int archivedCount,
            int totalProjectsAvailable);

        /// <summary>
        /// Unavailable projects are displayed.
        /// </summary>
        void TrackUnavailableProjectsDisplayed(
            int selectedProjectCount,
            int unavailableCount,
            int totalProjectsAvailable);

        /// <summary>
        /// An archived project is deselected.
        /// </summary>
        void TrackArchivedProjectDeselected(
            int remainingSelectedCount,
            int archivedCount,
            int totalProjectsAvailable);

        /// <summary>
        /// An unavailable project is deselected.
        /// </summary>
        void TrackUnavailableProjectDeselected(
            int remainingSelectedCount,
            int unavailableCount,
            int totalProjectsAvailable);

        /// <summary>
        /// The selection exceeds the allowed number of projects.
        /// </summary>
        void TrackLimitExceeded(
            int selectedProjectCount,
            int totalProjectsAvailable);

        /// <summary>
        /// Summarizes how many of the selected projects were migrated successfully.
        /// </summary>
        void TrackMigrationCompleted(string driveType, int succeeded, int total);
    }

    /// <summary>
    /// How the dialog was closed.
    /// </summary>
    public enum ProjectSelectDlgClosedBy
    {
        Save,
        Cancel,
    }

    /// <summary>
    /// The new state of the filter.
    /// </summary>
    public enum ProjectSelectDlgFilterState
    {
        /// <summary>
        /// On means the filter now applies.
        /// </summary>
        On,
        Off,
    }
}

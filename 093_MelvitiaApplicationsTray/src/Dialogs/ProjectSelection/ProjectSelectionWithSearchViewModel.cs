/*
 * Backs a searchable project picker. LoadProjectsAsync fetches hubs, then projects, from the
 * provider, builds one ProjectEntryViewModel per project and fills ProjectList and
 * SelectedProjects on the UI thread. A sorted, filtered view over ProjectList narrows rows by
 * search words and by the show-selected toggle. View code reports the user's choices through
 * UpdateVisibleSelection or SetProjectSelection, which rewrite IsSelected across ProjectList and
 * rebuild SelectedProjects. Each change to SelectedProjects recomputes the limit flag, CanSave
 * (against the set captured at load) and the status texts, and optional analytics calls are made
 * along the way, some of them at most once per instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection.Analytics;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection;

internal class ProjectSelectionWithSearchViewModel : NotifyPropertyChangedBase
{
    public event ProjectSelectionErrorEventHandler ErrorEncountered;

    private readonly IUserInterfaceContext _userInterfaceContext;
    private readonly ICWProjectProvider _cwProjectProvider;
    private readonly IProjectSelectionAnalytics _analytics;
    /// <summary>
    /// Row count recorded after a successful load and passed to every analytics call; it stays 0
    /// until then.
    /// </summary>
    private int _totalProjectsAvailable;
    /// <summary>
    /// These flags record which analytics events were already sent in this instance; the search and
    /// limit flags are checked before sending, so those events go out at most once.
    /// </summary>
    private bool _searchUsedFiredThisSession;
    private bool _archivedDisplayedFiredThisSession;
    private bool _unavailableDisplayedFiredThisSession;
    private bool _limitExceededFiredThisSession;
    private string _searchText = string.Empty;
    private string _projectSelectionMessage = string.Empty;
    private string _projectSelectionRemovalMessage = string.Empty;
    private string _projectSelectionRemovalTooltipMessage = string.Empty;
    private string _projectSelectionLimitExceededMessage = string.Empty;
    private bool _canSave;
    private bool _isLoading;
    private bool _isRemovingProjects;
    private bool _projectSelectionLimitExceeded;
    private bool _isShowSelectedProjectsToggleChecked;
    /// <summary>
    /// Replaced wholesale on each load and keyed by HubId with the default case-sensitive
    /// comparison, unlike the project maps here, which ignore case.
    /// </summary>
    private Dictionary<string, CWHubInfo> _hubCache = new();
    /// <summary>
    /// Built once in the constructor; it decides which loaded rows get their Availability set and
    /// whether an empty selection may still be saved.
    /// </summary>
    private readonly Dictionary<string, CWSubscribedProject> _subscribedProjects;

    // Track the set of selected project IDs at load time to detect changes
    private HashSet<string> _initialSelectedProjectIds;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ProjectSelectionWithSearchViewModel(
        IUserInterfaceContext userInterfaceContext,
        IShowUrlCommandFactory showUrlCommandFactory,
        int projectSubscriptionLimit,
        ICWProjectProvider cwProjectProvider,
        IReadOnlyCollection<CWSubscribedProject> subscribedProjects,
        IProjectSelectionAnalytics analytics = null)
    {
        Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
        Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
        Check.IsNotNull(cwProjectProvider, nameof(cwProjectProvider));
        Check.IsNotNull(subscribedProjects, nameof(subscribedProjects));
        _userInterfaceContext = userInterfaceContext;
        _cwProjectProvider = cwProjectProvider;
        _analytics = analytics;
        // Duplicate subscriptions for one project ID, compared ignoring case, collapse to the
        // first one, so ToDictionary cannot throw on them.
        _subscribedProjects = subscribedProjects.GroupBy(p => p.ProjectId, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        ProjectList = new ObservableCollection<ProjectEntryViewModel>();
        // IsProjectListEmpty is computed, so each add or clear on ProjectList must announce it.
        ProjectList.CollectionChanged +=
            delegate { InvokePropertyChangedEvent(nameof(IsProjectListEmpty)); };
        SelectedProjects = new ObservableCollection<ProjectEntryViewModel>();
        // Runs after each single Add or Clear on SelectedProjects, so during a bulk rebuild it
        // fires once per row and only the last run reflects the finished set.
        SelectedProjects.CollectionChanged += delegate
        {
            var selectedCount = SelectedProjects.Count;
            InvokePropertyChangedEvent(nameof(HasSelectedProjects));
            DeselectAllCommand?.RaiseCanExecuteChanged();
            // With a limit of 60, the 61st selected row sets the flag; the analytics event is sent
            // only the first time this happens in the instance.
            var isLimitExceeded = selectedCount > MaxNumSelections;
            if (isLimitExceeded && !_limitExceededFiredThisSession)
            {
                _analytics?.TrackLimitExceeded(selectedCount, _totalProjectsAvailable);
                _limitExceededFiredThisSession = true;
            }

            ProjectSelectionLimitExceeded = isLimitExceeded;
            // Saving needs the count within the limit, a real change from the loaded set, and
            // either some selection or existing subscriptions; e.g. clearing both of 2 subscribed
            // projects leaves 0 selected and is savable, while 0 selected with no subscriptions is
            // not.
            CanSave = selectedCount <= MaxNumSelections &&
                      (selectedCount > 0 || _subscribedProjects.Count > 0) &&
                      HasSelectionChanged();
            UpdateSelectionMessage(selectedCount, 0);
        };
        // Note that the ICollectionView is a cursor onto the data.
        // so does not need to be reset when new data is added
        FilteredProjectListView = CollectionViewSource.GetDefaultView(ProjectList);

        // Note that these sorts are additive. The sort order is defined as the order of insertion
        // https://social.msdn.microsoft.com/Forums/vstudio/en-US/4dc7bce9-03b6-4024-9750-5a6b84680bd3/icollectionview-multi-sort
        FilteredProjectListView.SortDescriptions.Add(new SortDescription(nameof(ProjectEntryViewModel.HubName),
            ListSortDirection.Ascending));
        // Added second, so rows sort by hub name and, within one hub, by project name.
        FilteredProjectListView.SortDescriptions.Add(new SortDescription(nameof(ProjectEntryViewModel.ProjectName),
            ListSortDirection.Ascending));
        // Setting Filter makes the view run the predicate on each row now and again on every
        // Refresh.
        FilteredProjectListView.Filter = FilteredProjectListView_FilterPredicate;

        // Assigned after the handlers above are attached; they read it only when SelectedProjects
        // later changes, and it is still empty here.
        MaxNumSelections = projectSubscriptionLimit;
        // The help address handed to the factory keeps a {0} placeholder for the factory to
        // handle.
        LearnMoreCommand = showUrlCommandFactory.Create("https://help.example/view/CONNECT/{0}/?guid=Add_Remove_Projects_Desktop_Connector");
        // Deselect-all is enabled only while something is selected; the SelectedProjects handler
        // raises CanExecuteChanged to keep that current.
        DeselectAllCommand = new DelegateCommand(DoDeselectAllCommand, CanExecuteDeselectAllCommand);

        // Posts the zero-selection text so the dialog has a message before any load.
        UpdateSelectionMessage(SelectedProjects.Count, 0);
    }

    public const int DefaultMaxNumSelections = 60;
    public readonly int MaxNumSelections;

    public ObservableCollection<ProjectEntryViewModel> ProjectList { get; set; }

    public ObservableCollection<ProjectEntryViewModel> SelectedProjects { get; set; }
    public ICollectionView FilteredProjectListView { get; set; }

    public ICommand LearnMoreCommand { get; }
    public DelegateCommand DeselectAllCommand { get; }

    public string FormattedProjectSelectionChooseProjects =>
        string.Format(CultureInfo.CurrentCulture, Resources.ProjectSelectionChooseProjects, MaxNumSelections);

    public static System.Windows.Media.Imaging.BitmapImage VaultBitmap =>
        global::Melvitia.Applications.Tray.Properties.Resources.Vault.ToBitmapImage();


    public string SearchText
    {
        get { return _searchText; }
        set
        {
            _searchText = value;
            InvokePropertyChangedEvent(nameof(SearchText));
            // Note that the 'Filter' will get invoked on Refresh.
            FilteredProjectListView.Refresh();
            // Called after Refresh so the no-results check counts rows filtered by the new text,
            // not the old.
            TrackSearchAnalytics(value);
        }
    }

    /// <summary>
    /// The first non-empty text in the instance sends a search-used event with its length; every
    /// non-empty text that leaves the view empty sends a no-results event, so typing three letters
    /// that match nothing can send up to three.
    /// </summary>
    private void TrackSearchAnalytics(string value)
    {
        if (_analytics == null) return;

        if (!string.IsNullOrEmpty(value))
        {
            if (!_searchUsedFiredThisSession)
            {
                _analytics.TrackSearchUsed(value.Length, _totalProjectsAvailable);
                _searchUsedFiredThisSession = true;
            }

            // display is ListCollectionView, which is evaluated lazily during binding
            // Count#0 forces evaluation of the filter but just to count the matching items.
            if (FilteredProjectListView.Cast<object>().Count() == 0)
                _analytics.TrackSearchNoResults(value.Length, _totalProjectsAvailable);
        }
    }

    public string ProjectSelectionMessage
    {
        get { return _projectSelectionMessage; }
        set
        {
            _projectSelectionMessage = value;
            InvokePropertyChangedEvent(nameof(ProjectSelectionMessage));
        }
    }

    public string ProjectSelectionRemovalMessage
    {
        get { return _projectSelectionRemovalMessage; }
        set
        {
            _projectSelectionRemovalMessage = value;
            InvokePropertyChangedEvent(nameof(ProjectSelectionRemovalMessage));
        }
    }

    public string ProjectSelectionRemovalTooltipMessage
    {
        get { return _projectSelectionRemovalTooltipMessage; }
        set
        {
            _projectSelectionRemovalTooltipMessage = value;
            InvokePropertyChangedEvent(nameof(ProjectSelectionRemovalTooltipMessage));
        }
    }

    public string ProjectSelectionLimitExceededMessage
    {
        get { return _projectSelectionLimitExceededMessage; }
        set
        {
            _projectSelectionLimitExceededMessage = value;
            InvokePropertyChangedEvent(nameof(ProjectSelectionLimitExceededMessage));
        }
    }

    public bool ProjectSelectionLimitExceeded
    {
        get { return _projectSelectionLimitExceeded; }
        set
        {
            _projectSelectionLimitExceeded = value;
            InvokePropertyChangedEvent(nameof(ProjectSelectionLimitExceeded));
        }
    }

    public bool CanSave
    {
        get { return _canSave; }
        set
        {
            _canSave = value;
            InvokePropertyChangedEvent(nameof(CanSave));
        }
    }

    public bool IsLoading
    {
        get { return _isLoading; }
        set
        {
            _isLoading = value;
            InvokePropertyChangedEvent(nameof(IsLoading));
            // IsLoaded is derived from IsLoading, so both notifications go out on each set.
            InvokePropertyChangedEvent(nameof(IsLoaded));
        }
    }

    public bool IsRemovingProjects
    {
        get { return _isRemovingProjects; }
        set
        {
            _isRemovingProjects = value;
            InvokePropertyChangedEvent(nameof(IsRemovingProjects));
        }
    }

    public bool IsShowSelectedProjectsToggleChecked
    {
        get { return _isShowSelectedProjectsToggleChecked; }
        set
        {
            // The view is refreshed on every set, even with an unchanged value, while the
            // filter-toggled event is sent only when the value actually flips.
            var oldValue = _isShowSelectedProjectsToggleChecked;
            _isShowSelectedProjectsToggleChecked = value;
            InvokePropertyChangedEvent(nameof(IsShowSelectedProjectsToggleChecked));
            FilteredProjectListView.Refresh();
            if (oldValue != value)
            {
                _analytics?.TrackFilterToggled(
                    value ? ProjectSelectDlgFilterState.On : ProjectSelectDlgFilterState.Off,
                    _totalProjectsAvailable);
            }
        }
    }

    public bool HasSelectedProjects => SelectedProjects.Count > 0;

    public bool IsLoaded => !IsLoading;

    public bool IsProjectListEmpty => ProjectList.Count == 0;

    private bool FilteredProjectListView_FilterPredicate(object item)
    {
        // Rows of any other type are hidden.
        if (item is not ProjectEntryViewModel entry) return false;

        var matchesSelectedFilter = !IsShowSelectedProjectsToggleChecked || entry.IsSelected;
        // When the toggle is on only selected rows pass; blank or whitespace search text adds no
        // word test.
        if (string.IsNullOrWhiteSpace(SearchText)) return matchesSelectedFilter;

        // Project name, hub name, region name and cloud solution are joined into one string, so a
        // search word may match inside any of them.
        var searchable = entry.ProjectName + " " + entry.HubName + " " + entry.RegionName + entry.CloudSolution;
        return matchesSelectedFilter && ContainsAllWords(searchable, SearchText);
    }

    /// <summary>
    /// Determines if the <paramref name="source"/> contains all <paramref name="search"/> terms.
    /// The match is case-insensitive and independent of term cardinality.
    /// An empty array of search terms always succeeds.
    /// </summary>
    public static bool ContainsAllWords(string source, string search)
    {
        // Splitting on spaces and dropping empty pieces turns "tow  lon" into "tow" and "lon";
        // each must occur in source ignoring case, so "Tower London Hub" matches and "Tower Paris"
        // does not.
        return search.Split([" "], StringSplitOptions.RemoveEmptyEntries)
            .All(word => source.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
    }

    /// <summary>
    /// Enable accessing the hub info from the project tree node
    /// </summary>
    internal CWHubInfo GetHub(string hubId)
    {
        // Returns null for an unknown ID or before a load has filled the cache; the lookup is
        // case-sensitive.
        if (_hubCache.TryGetValue(hubId, out var hub))
        {
            return hub;
        }

        return null;
    }

    /// <summary>
    /// If ct is cancelled after both fetches return, the lists, CanSave and IsLoading are left as
    /// they were.
    /// </summary>
    public async Task LoadProjectsAsync(CancellationToken ct)
    {
        try
        {
            // Let's gather up the hubs
            var hubList = await _cwProjectProvider.GetHubsAsync(ct).ConfigureAwait(false);
            // ToDictionary throws on a repeated HubId, which lands in the catch below and is
            // reported as an error.
            _hubCache = hubList.ToDictionary(h => h.HubId);

            // Now gather the projects
            var projectList = await _cwProjectProvider.GetProjectsAsync(ct).ConfigureAwait(false);

            // if this is the last request, update the model
            if (!ct.IsCancellationRequested)
            {
                // Rows are built on whatever thread the awaits resumed on; only the collection
                // changes below are dispatched to the UI thread.
                var entryList = new List<ProjectEntryViewModel>(projectList
                    .Select(p => new ProjectEntryViewModel(p)));

                foreach (var entry in entryList)
                {
                    // Only already-subscribed projects get Availability set here; other rows keep
                    // whatever ProjectEntryViewModel assigned.
                    if (_subscribedProjects.TryGetValue(entry.ProjectId, out var subscribed))
                    {
                        // A subscribed project that the service lists as archived shows as Archived.
                        entry.Availability = entry.ProjectInfo.Archived ? ProjectAvailability.Archived : ProjectAvailability.Available;
                    }
                }

                // Bound collections are changed on the UI thread because ConfigureAwait(false)
                // above lets this method continue on another thread.
                _userInterfaceContext.BeginExecuteOnUIThread(() =>
                {
                    ProjectList.Clear();
                    // Each Add to SelectedProjects below runs the change handler, which can set
                    // CanSave true; on the first load HasSelectionChanged reports true because no
                    // initial set exists yet.
                    SelectedProjects.Clear();
                    foreach (var p in entryList)
                    {
                        ProjectList.Add(p);
                        if (p.IsSelected)
                            SelectedProjects.Add(p);
                    }

                    InvokePropertyChangedEvent(nameof(IsProjectListEmpty));

                    // Capture the initial selection set now that all entries are populated
                    _initialSelectedProjectIds = new HashSet<string>(
                        SelectedProjects.Select(p => p.ProjectId),
                        StringComparer.OrdinalIgnoreCase);
                    // The loaded selection is by definition unchanged, so CanSave is forced off,
                    // overriding what the per-Add handler computed.
                    CanSave = false;

                    IsLoading = false;
                });

                _totalProjectsAvailable = ProjectList.Count;
                _analytics?.TrackDialogOpened(_totalProjectsAvailable);

                // Selected rows marked Missing or Archived are counted separately, and each kind
                // sends its event only when its count is above zero.
                var missingCount = SelectedProjects.Count(p => p.Availability == ProjectAvailability.Missing);
                var archivedCount = SelectedProjects.Count(p => p.Availability == ProjectAvailability.Archived);

                if (missingCount > 0)
                {
                    _analytics?.TrackUnavailableProjectsDisplayed(
                        SelectedProjects.Count,
                        missingCount,
                        _totalProjectsAvailable);
                    _unavailableDisplayedFiredThisSession = true;
                }

                if (archivedCount > 0)
                {
                    _analytics?.TrackArchivedProjectsDisplayed(
                        SelectedProjects.Count,
                        archivedCount,
                        _totalProjectsAvailable);
                    _archivedDisplayedFiredThisSession = true;
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as a repeated HubId, is raised through ErrorEncountered with only
            // the exception message, then loading ends; both steps are posted to the UI thread in
            // that order.
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
                ErrorEncountered?.Invoke(this, new ProjectSelectionErrorEventArgs(ex.Message)));
            _userInterfaceContext.BeginExecuteOnUIThread(() => IsLoading = false);
        }
    }

    private bool CanExecuteDeselectAllCommand()
    {
        return SelectedProjects.Any();
    }

    /// <summary>
    /// With an empty list, every row compares as not selected, so the CanAcceptSelection check
    /// never applies and every row is unselected.
    /// </summary>
    private void DoDeselectAllCommand()
    {
        SetProjectSelection(new List<ProjectEntryViewModel>());
    }

    /// <summary>
    /// Posted to the UI thread and reads ProjectSelectionLimitExceeded when it runs. Over the limit
    /// only the limit text changes and the normal selection text keeps its last value. Exactly 1
    /// picks a singular resource, while 0 or more than 1 picks the plural; each caller in this
    /// class passes 0 removals.
    /// </summary>
    private void UpdateSelectionMessage(int numSelected, int numRemovals)
    {
        _userInterfaceContext.BeginExecuteOnUIThread(() =>
        {
            if (ProjectSelectionLimitExceeded)
            {
                ProjectSelectionLimitExceededMessage = string.Format(CultureInfo.CurrentCulture,
                    Resources.ProjectSelectionLimitExceeded, numSelected, MaxNumSelections);
            }
            else
            {
                ProjectSelectionMessage = string.Format(CultureInfo.CurrentCulture,
                    numSelected == 1 ? Resources.ProjectSelectionSelectSingle : Resources.ProjectSelectionSelectMultiple,
                    numSelected);
            }

            ProjectSelectionRemovalMessage = string.Format(CultureInfo.CurrentCulture,
                numRemovals == 1 ? Resources.ProjectSelectionRemoveSingle : Resources.ProjectSelectionRemoveMultiple,
                numRemovals);

            ProjectSelectionRemovalTooltipMessage = string.Format(CultureInfo.CurrentCulture,
                numRemovals == 1
                    ? Resources.ProjectSelectionRemovalTooltipMessageSingle
                    : Resources.ProjectSelectionRemovalTooltipMessageMultiple, numRemovals);
        });
    }

    /// <summary>
    /// Reports how many rows are selected at close and how many of them are Archived or Missing.
    /// </summary>
    internal void TrackDialogClosed(ProjectSelectDlgClosedBy closeAction)
    {
        _analytics?.TrackDialogClosed(closeAction,
            SelectedProjects.Count,
            SelectedProjects.Count(p => p.Availability == ProjectAvailability.Archived),
            SelectedProjects.Count(p => p.Availability == ProjectAvailability.Missing),
            _totalProjectsAvailable);
    }

    internal void TrackSelectAllClicked()
    {
        _analytics?.TrackSelectAllClicked(SelectedProjects.Count, _totalProjectsAvailable);
    }

    internal void TrackDeselectAllClicked(int countBeforeDeselect)
    {
        _analytics?.TrackDeselectAllClicked(countBeforeDeselect, _totalProjectsAvailable);
    }

    /// <summary>
    /// Classifies a multi-row change: more than one row added that leaves every visible row
    /// selected counts as select-all, and more than one removed that leaves no visible row selected
    /// counts as deselect-all; e.g. 12 visible, 12 added, 12 selected is select-all, while a
    /// single-row click sends nothing.
    /// </summary>
    internal void HandleBulkSelectionGesture(
        int addedCount, int removedCount,
        int visibleItemCount, int visibleSelectedCount,
        int selectedCountBeforeChange)
    {
        // An empty view sends nothing.
        if (visibleItemCount <= 0) return;

        if (addedCount > 1 && visibleSelectedCount == visibleItemCount)
        {
            TrackSelectAllClicked();
            return;
        }

        if (removedCount > 1 && visibleSelectedCount == 0)
        {
            TrackDeselectAllClicked(selectedCountBeforeChange);
        }
    }
    /// <summary>
    /// Given a list of items that are currently selected in the currently-visible (filtered) selection view,
    /// update the data ProjectViewModel.IsSelected properties.
    /// </summary>
    /// <param name="visibleItems">The items that are visible in the currently rendered filter view.</param>
    /// <param name="visibleSelected">The items that are selected in the visible list</param>
    /// <returns>projects that cannot be saved because they don't support linked workflow</returns>
    internal IReadOnlyList<ProjectEntryViewModel> UpdateVisibleSelection(
        IList<ProjectEntryViewModel> visibleItems, IList<ProjectEntryViewModel> visibleSelected)
    {
        // take the visible items that are currently selected (visibleSelected)
        // merge them with the currently selected items that are invisible (previously selected items masked by the filter).
        var visibleSet = visibleItems.ToHashSet();
        // Rows hidden by the filter keep their selection: if the filter shows A and B, hidden C is
        // selected and the user selects A, then A and C are passed on, so C is not lost.
        var selected = visibleSelected.Concat(
            ProjectList.Where(p => !visibleSet.Contains(p) && p.IsSelected)).ToList();
        return SetProjectSelection(selected);
    }

    /// <summary>
    /// Set the project selection for all projects. this has the effect of updating each ProjectViewModel.IsSelected
    /// and updating <see cref="SelectedProjects"/>
    /// </summary>
    /// <param name="selectedProjects">The set of  selected projects. Any projects that are not in this list will be
    /// unselected</param>
    /// <returns>The subset of <paramref name="selectedProjects"/> that CANNOT be selected.</returns>
    /// <remarks>Newly selected projects must support the TeamSync feature.
    /// Previously selected projects are allowed to remain selected with the TeamSync setting they were saved with.
    /// </remarks>
    internal IReadOnlyList<ProjectEntryViewModel> SetProjectSelection(IList<ProjectEntryViewModel> selectedProjects)
    {
        // Capture which unavailable and archived projects were actually "selected" before the loop clears them.
        // We'll compare against the final set to detect deselection and fire analytics accordingly.
        var unavailableSelected = _initialSelectedProjectIds == null ? null :
            SelectedProjects
                .Where(p => p.Availability != ProjectAvailability.Available)
                .Select(p => (p.ProjectId, p.Availability))
                .ToList();

        // The snapshot above stays null until the first load has captured its initial set, so no
        // deselection events can fire before then.
        var linkFileWorkflowIneligibleProjects = new List<ProjectEntryViewModel>();
        // Clearing and re-adding runs the SelectedProjects handler once per change, so CanSave and
        // the limit flag end up matching the final set.
        SelectedProjects.Clear();
        foreach (var project in ProjectList)
        {
            // IDs are matched ignoring case by scanning selectedProjects once per row, so the cost
            // grows with rows times selections.
            var selected =
                selectedProjects.Any(p => string.Equals(p.ProjectId, project.ProjectId, StringComparison.OrdinalIgnoreCase));

            // A row that was chosen but cannot accept selection goes into the returned list and is
            // skipped: its IsSelected is left as it was and it is not added to SelectedProjects.
            if (selected && !project.CanAcceptSelection)
            {
                linkFileWorkflowIneligibleProjects.Add(project);
                continue;
            }

            project.IsSelected = selected;

            if (project.IsSelected)
            {
                SelectedProjects.Add(project);
            }
        }

        // With the show-selected toggle on and nothing selected, the filter would hide every row,
        // so the toggle is turned off.
        if (!SelectedProjects.Any())
        {
            IsShowSelectedProjectsToggleChecked = false;
        }

        if (unavailableSelected != null)
        {
            var finalIds = new HashSet<string>(
                SelectedProjects.Select(p => p.ProjectId), StringComparer.OrdinalIgnoreCase);

            // One event is sent per archived or missing project that dropped out of the selection,
            // each with counts taken after the change; e.g. dropping two archived projects sends
            // two archived-deselected events, both reporting 0 archived still selected.
            foreach (var (projectId, availability) in unavailableSelected)
            {
                if (finalIds.Contains(projectId)) continue;
                switch (availability)
                {
                    case ProjectAvailability.Archived:
                        _analytics?.TrackArchivedProjectDeselected(
                            SelectedProjects.Count,
                            SelectedProjects.Count(p => p.Availability == ProjectAvailability.Archived),
                            _totalProjectsAvailable);
                        break;
                    case ProjectAvailability.Missing:
                        _analytics?.TrackUnavailableProjectDeselected(
                            SelectedProjects.Count,
                            SelectedProjects.Count(p => p.Availability == ProjectAvailability.Missing),
                            _totalProjectsAvailable);
                        break;
                }
            }
        }

        UpdateSelectionMessage(SelectedProjects.Count, 0);

        return linkFileWorkflowIneligibleProjects;
    }

    private bool HasSelectionChanged()
    {
        if (_initialSelectedProjectIds == null) return true; // first load, enable save
        // E.g. loaded {A, B} and now {A, C}: the counts match but C is new, so true; now {A}: the
        // count differs, so true.
        return SelectedProjects.Count != _initialSelectedProjectIds.Count ||
               SelectedProjects.Any(p => !_initialSelectedProjectIds.Contains(p.ProjectId));
    }
}

/// <summary>
/// Error events carry only the message text, not the exception object.
/// </summary>
internal delegate void ProjectSelectionErrorEventHandler(Object o, ProjectSelectionErrorEventArgs e);

internal class ProjectSelectionErrorEventArgs : EventArgs
{
    public ProjectSelectionErrorEventArgs(String message)
    {
        Message = message;
    }

    public String Message { get; }
}

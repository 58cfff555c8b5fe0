/*
 * Backs a dialog where the user browses the hubs and folders of remote file systems and picks
 * sync-root folders to subscribe to, with the running selection held in a SelectionManager. The
 * constructor seeds that manager with failed and initial subscriptions. LoadHubsAsync then fills
 * Hubs from the root of each enabled remote file system, and ExpandEntryViewModelAsync fetches one
 * folder's children on demand, turning sync roots into selectable subscription entries. Every
 * toggle, from the tree or from the My Selections tab, passes through the SelectionManager and
 * then OnSelectionChanged, which recomputes the save flag, the limit flag, the removal count and
 * the messages. Load errors whose exception implements IExpectedException are reported through
 * OnErrorEncountered instead of being rethrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Melvitia.Wpf;
using Melvitia.Applications.Tray.Properties;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    // ViewModel responsible for populating and managing the project selection dialog
    internal class ProjectSelectionViewModel : NotifyPropertyChangedBase
    {
        #region Constants
        public const int DefaultMaxNumSelections = 60;
        #endregion

        #region Fields
        // Injected
        private readonly IUserInterfaceContext _userInterfaceContext;
        /// <summary>
        /// Holds only the remote file systems that were enabled at construction, filtered once in
        /// the constructor; both hub-loading methods read this same array, so their order stays
        /// aligned.
        /// </summary>
        private readonly IEnumerable<IRemoteFileSystem> _remoteFileSystems;

        // Selection maintenance
        private readonly SelectionManager _selectionManager;
        #endregion

        #region Event Handling
        /// <summary>
        /// Raised with the exception message when loading hubs or expanding a folder fails with an
        /// IExpectedException; other exceptions are not caught here.
        /// </summary>
        public event Action<string>? OnErrorEncountered;
        #endregion

        #region Public Properties
        public ObservableCollection<EntryViewModel> Hubs { get; }
        public ObservableCollection<MySelectionsItemViewModel> MySelectionsItems { get; }
        public DelegateCommand<int> TabChangedCommand { get; }
        public ICommand LearnMoreCommand { get; }

        /// <summary>
        /// Set once from the subscription manager's project limit, so the limit checks and every
        /// formatted message use the same number.
        /// </summary>
        public readonly int MaxNumSelections;
        public string FormattedProjectSelectionChooseProjects =>
        string.Format(CultureInfo.CurrentCulture, Resources.ProjectSelectionChooseProjects, MaxNumSelections);

        #region Get Set Properties
        private string _projectSelectionMessage;
        public string ProjectSelectionMessage { 
            get => _projectSelectionMessage;
            set
            {
                _projectSelectionMessage = value;
                InvokePropertyChangedEvent(nameof(ProjectSelectionMessage));
            }
        }

        private string _projectSelectionRemovalMessage;
        public string ProjectSelectionRemovalMessage { 
            get => _projectSelectionRemovalMessage;
            set
            {
                _projectSelectionRemovalMessage = value;
                InvokePropertyChangedEvent(nameof(ProjectSelectionRemovalMessage));
            }
        }

        private string _projectSelectionRemovalTooltipMessage;
        public string ProjectSelectionRemovalTooltipMessage { 
            get => _projectSelectionRemovalTooltipMessage;
            set
            {
                _projectSelectionRemovalTooltipMessage = value;
                InvokePropertyChangedEvent(nameof(ProjectSelectionRemovalTooltipMessage));
            }
        }

        private string _projectSelectionLimitExceededMessage;
        public string ProjectSelectionLimitExceededMessage { 
            get => _projectSelectionLimitExceededMessage;
            set
            {
                _projectSelectionLimitExceededMessage = value;
                InvokePropertyChangedEvent(nameof(ProjectSelectionLimitExceededMessage));
            }
        }

        private bool _projectSelectionLimitExceeded;
        public bool ProjectSelectionLimitExceeded {
            get => _projectSelectionLimitExceeded;
            set
            {
                _projectSelectionLimitExceeded = value;
                InvokePropertyChangedEvent(nameof(ProjectSelectionLimitExceeded));
            }
        }

        private bool _canSave;
        public bool CanSave
        {
            get => _canSave;
            set
            {
                _canSave = value;
                InvokePropertyChangedEvent(nameof(CanSave));
            }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                InvokePropertyChangedEvent(nameof(IsLoading));
                // IsLoaded is derived from IsLoading and has no setter of its own, so its change
                // notification has to be raised here.
                InvokePropertyChangedEvent(nameof(IsLoaded));
            }
        }

        private bool _isRemovingProjects;
        public bool IsRemovingProjects
        {
            get => _isRemovingProjects;
            set
            {
                _isRemovingProjects = value;
                InvokePropertyChangedEvent(nameof(IsRemovingProjects));
            }
        }



        #endregion

        public bool IsLoaded => !IsLoading;
        public IReadOnlyCollection<ISubscription> Subscriptions => _selectionManager.Subscriptions;
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Subscriptions that existed when the dialog opened, minus any that match a failed
        /// subscription; OnSelectionChanged compares the current selection against this list to
        /// count removals.
        /// </summary>
        private readonly List<ISubscription> _initialSubscriptions;
        public ProjectSelectionViewModel(
            IUserInterfaceContext userInterfaceContext,
            IShowUrlCommandFactory showUrlCommandFactory,
            IEnumerable<IRemoteFileSystem> remoteFileSystems,
            IEnumerable<ISubscription> rawInitialSubscriptions,
            IEnumerable<ISubscription> rawFailedSubscriptions,
            IEnumerable<ISubscription> rawFailedUnsubscribes,
            IReadOnlySubscriptionManager subscriptionManager,
            ISubscriptionFactory subscriptionFactory)
        {
            Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(remoteFileSystems, nameof(remoteFileSystems));
            Check.IsNotNull(rawInitialSubscriptions, nameof(rawInitialSubscriptions));
            Check.IsNotNull(rawFailedSubscriptions, nameof(rawFailedSubscriptions));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));

            // The limit comes from the subscription manager rather than a fixed value, and it is
            // read before any flag that depends on it is set.
            MaxNumSelections = subscriptionManager.ProjectSubscriptionLimit;

            var allSubscriptions = new List<ISubscription>();

            _initialSubscriptions = new List<ISubscription>();
            var initialFailedSubscriptions = new List<ISubscription>();
            // Failed subscriptions are added to allSubscriptions first, so the filter on initial
            // subscriptions below drops any entry that matches a failed one and each subscription
            // appears only once.
            List<ISubscription> failedSubscriptions = rawFailedSubscriptions
                .Where(cand => !allSubscriptions.Exists(c => SelectionManager.DoesSubscriptionMatch(c, cand)))
                .ToList();
            allSubscriptions.AddRange(failedSubscriptions);
            initialFailedSubscriptions.AddRange(failedSubscriptions);
            
            // An initial subscription that also appears among the failed ones is kept only in its
            // failed form, so it is not counted toward _initialSubscriptions.
            List<ISubscription> initialSubs = rawInitialSubscriptions
                .Where(cand => !allSubscriptions.Exists(c => SelectionManager.DoesSubscriptionMatch(c, cand)))
                .ToList();
            allSubscriptions.AddRange(initialSubs);
            _initialSubscriptions.AddRange(initialSubs);



            Hubs = new ObservableCollection<EntryViewModel>();
            MySelectionsItems = new ObservableCollection<MySelectionsItemViewModel>();
            TabChangedCommand = new DelegateCommand<int>(
                OnTabChanged);
            LearnMoreCommand = showUrlCommandFactory.Create("https://help.vendor.example/view/CONNECT/{0}/?guid=Add_Remove_Projects_Desktop_Connector");

            _userInterfaceContext = userInterfaceContext;
            
            // Disabled remote file systems are dropped here, so they never contribute hubs or
            // child folders.
            _remoteFileSystems = remoteFileSystems.Where(r => r.IsEnabled).ToArray();

            _selectionManager = new SelectionManager(subscriptionFactory, allSubscriptions, initialFailedSubscriptions, rawFailedUnsubscribes);

            // Saving starts enabled only when there are failed subscribes or unsubscribes still
            // pending; otherwise it stays false until a selection change recomputes it.
            _canSave = rawFailedSubscriptions.Any() || rawFailedUnsubscribes.Any();
            _isLoading = false;
            _isRemovingProjects = false;
            // The limit flag is set before UpdateSelectionMessage runs, because that method picks
            // the limit message or the normal message based on this flag.
            _projectSelectionLimitExceeded = _selectionManager.Subscriptions.Count > MaxNumSelections;
            _projectSelectionMessage = String.Empty;
            _projectSelectionRemovalMessage = String.Empty;
            _projectSelectionRemovalTooltipMessage = String.Empty;
            _projectSelectionLimitExceededMessage = String.Empty;

            // Initialize these properties
            UpdateSelectionMessage(allSubscriptions.Count, 0);
        }
        #endregion

        /// <summary>
        /// Builds the messages from counts captured by the caller and applies them on the UI
        /// thread, since property-change notifications drive bound controls. When the limit is
        /// exceeded, only the limit message is refreshed and ProjectSelectionMessage keeps its
        /// previous text. For example, 61 selected with a limit of 60 formats the limit message
        /// with 61 and 60, while exactly 1 selected picks the singular resource.
        /// </summary>
        private void UpdateSelectionMessage(int numSelected, int numRemovals)
        {
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                if (ProjectSelectionLimitExceeded)
                {
                    ProjectSelectionLimitExceededMessage = String.Format(CultureInfo.CurrentCulture, Resources.ProjectSelectionLimitExceeded, numSelected, MaxNumSelections);
                }
                else
                {
                    ProjectSelectionMessage = String.Format(CultureInfo.CurrentCulture, numSelected == 1 ? Resources.ProjectSelectionSelectSingle : Resources.ProjectSelectionSelectMultiple, numSelected);
                }
                // The removal texts are always refreshed, even at zero removals, which picks the
                // plural resources.
                ProjectSelectionRemovalMessage = String.Format(CultureInfo.CurrentCulture, numRemovals == 1 ? Resources.ProjectSelectionRemoveSingle : Resources.ProjectSelectionRemoveMultiple, numRemovals);
                ProjectSelectionRemovalTooltipMessage = String.Format(CultureInfo.CurrentCulture, numRemovals == 1 ? Resources.ProjectSelectionRemovalTooltipMessageSingle : Resources.ProjectSelectionRemovalTooltipMessageMultiple, numRemovals);
            });
            return;
        }

        #region Load Hubs
        private void AddHubs(IEnumerable<EntryViewModel> hubViewModels)
        {
            foreach (EntryViewModel hubViewModel in hubViewModels)
            {
                Hubs.Add(hubViewModel);
            }
        }

        /// <summary>
        /// Clears the hub list and raises IsLoading before fetching, and the finally block resets
        /// IsLoading whether the load succeeds, fails with an expected error, or throws something
        /// else. This await has no ConfigureAwait(false), so the continuation that adds to the
        /// bound Hubs collection resumes on the caller's context. Hubs are sorted by name before
        /// they are added.
        /// </summary>
        public async Task LoadHubsAsync(CancellationToken ct)
        {
            Hubs.Clear();
            IsLoading = true;

            try
            {
                var remoteFileSystems = _remoteFileSystems.ToArray();
                IEnumerable<EntryViewModel> hubs = await LoadHubsAsync(remoteFileSystems, ct);
                AddHubs(hubs.OrderBy(vm => vm.Name));
                return;
            }
            catch (Exception ex) when (ex is IExpectedException)
            {
                OnErrorEncountered?.Invoke(ex.Message);
                return;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Relies on GetHubsAsync returning one response per remote file system in the same order
        /// as the array passed in, so rootFolders[i] is the root listing of remoteFileSystems[i].
        /// </summary>
        private async Task<IEnumerable<EntryViewModel>> LoadHubsAsync(IRemoteFileSystem[] remoteFileSystems,
            CancellationToken ct)
        {
            // Hubs shortcuts are child nodes of the root folder entry
            GetChildrenResponse[] rootFolders = await GetHubsAsync(ct).ConfigureAwait(false);

            List<EntryViewModel> entries = new List<EntryViewModel>();
            for (int i = 0; i < remoteFileSystems.Length; i++)
            {
                // Only folder items become hubs; other item types in a root listing are skipped.
                // Each hub is created with no parent and remembers the file system it came from,
                // so later expansions query the right backend.
                entries.AddRange(rootFolders[i].Items
                    .OfType<RemoteFolder>()
                    .Select(item => new HubEntryViewModel(null, item.DisplayName, remoteFileSystems[i], item)));
            }

            return entries;
        }

        private async Task<GetChildrenResponse[]> GetHubsAsync(CancellationToken ct)
        {
            // Starts all root-folder queries at once, so they run concurrently rather than one
            // after another.
            var getHubsTasks = _remoteFileSystems
                .Select(rfs => rfs.GetChildrenAsync(ExecutionContext.Empty, rfs.RootFolderId, ct))
                .ToArray();

            // If any query faults, WhenAll rethrows, so no partial hub list is returned.
            await Task.WhenAll(getHubsTasks).ConfigureAwait(false);

            // Result does not block here because WhenAll has already completed every task.
            return getHubsTasks.Select(task => task.Result).ToArray();
        }

        #endregion

        #region Enumerate Folders

        /// <summary>
        /// Throws through the null check when the parent entry has no folder id, so a folder-less
        /// entry never reaches GetChildrenAsync.
        /// </summary>
        private static async Task<GetChildrenResponse> GetRemoteFileSystemChildrenAsync(
            EntryViewModel parentViewModel, CancellationToken ct)
        {
            var folderId = parentViewModel.Folder?.Id;

            ExceptionUtils.GetNonNullOrThrow(folderId, nameof(folderId), nameof(GetRemoteFileSystemChildrenAsync));

            // ReSharper disable once PossibleNullReferenceException : ExceptionUtils.GetNonNullOrThrow above protects against this case
            return await parentViewModel.RemoteFileSystem.GetChildrenAsync(ExecutionContext.Empty, folderId, ct)
                .ConfigureAwait(false);
        }
        /// <summary>
        /// When BeginExplore returns false, nothing is fetched and the entry is left alone.
        /// Otherwise the children are fetched, sorted by name and handed to EndExplore. An expected
        /// error is reported through OnErrorEncountered and EndExplore is not called.
        /// </summary>
        public async Task ExpandEntryViewModelAsync(EntryViewModel parentViewModel, CancellationToken ct)
        {
            if (!parentViewModel.BeginExplore())
            {
                return;
            }

            try
            {
                IEnumerable<EntryViewModel> childViewModels = await GetChildEntryViewModelsAsync(parentViewModel, ct);
                parentViewModel.EndExplore(childViewModels.OrderBy(vm => vm.Name));
            }
            catch (Exception ex) when (ex is IExpectedException)
            {
                OnErrorEncountered?.Invoke(ex.Message);
            }
        }



        private async Task<IEnumerable<EntryViewModel>> GetChildEntryViewModelsAsync(
            EntryViewModel parentViewModel, CancellationToken ct)
        {
            // all these cases are filesystem so should be fine.
            GetChildrenResponse children = await GetRemoteFileSystemChildrenAsync(parentViewModel, ct).ConfigureAwait(false);

            // Non-folder items are dropped, and each folder is wrapped by CreateEntryViewModel,
            // which decides whether it becomes a selectable subscription entry or a plain folder.
            return children.Items
                .OfType<RemoteFolder>()
                .Select(r => CreateEntryViewModel(r, parentViewModel))
                .ToList();
            
        }

        /// <summary>
        /// Sync-root folders become SubscriptionEntryViewModel instances that are matched to the
        /// current selection by unique id. The null-forgiving operator assumes every sync root
        /// carries a unique id. Any other folder becomes a browsable FolderEntryViewModel under the
        /// same remote file system as its parent.
        /// </summary>
        private EntryViewModel CreateEntryViewModel(RemoteFolder remoteFolder, EntryViewModel parentViewModel)
        {
            if (remoteFolder is RemoteSyncRootFolder srf)
            {
                SubscriptionUniqueId remoteFolderUniqueId = new SubscriptionUniqueId(srf.Id.UniqueId!.Value);
                ISubscription? existingSubscription = Subscriptions.FirstOrDefault(s => s.UniqueId == remoteFolderUniqueId);

                // A matching existing subscription supplies the display name; otherwise the
                // folder's own name is used.
                string displayName = existingSubscription?.DisplaySubscriptionName ?? srf.DisplayName;

                bool isFailed = _selectionManager.FailedSubscriptions.Any(f => SelectionManager.DoesSubscriptionMatch(f, existingSubscription));

                bool isRemovalFailed = !_selectionManager.FailedToUnsubscribeSubscriptions.Any(s => s.UniqueId == remoteFolderUniqueId);
                
                // The entry receives the SelectionManager's IsSelected as a delegate, so it asks
                // for the live state instead of keeping a copy, and its toggles are routed back
                // through SubscriptionEntry_SelectionChanged.
                return new SubscriptionEntryViewModel(
                    displayName,
                    parentViewModel,
                    srf,
                    isFailed,
                    _selectionManager.IsSelected,
                    SubscriptionEntry_SelectionChanged,
                    isRemovalFailed);
            }
            
            return new FolderEntryViewModel(parentViewModel, remoteFolder.DisplayName, parentViewModel.RemoteFileSystem, remoteFolder);
        }


        #endregion


        #region OnTabChanged
        /// <summary>
        /// Called when the tab changes. Changes made on one tab can affect entries shown on the
        /// other, so each tab's view is refreshed from the SelectionManager as it is shown. Tab
        /// indices other than 0 and 1 do nothing.
        /// </summary>
        private void OnTabChanged(int tabIndex)
        {
            // Walks the whole loaded tree, including children of expanded folders, so every
            // subscription entry re-reads its selection state.
            void RecursivelyResetIsSelected(EntryViewModel entryViewmodel)
            {
                if (entryViewmodel is SubscriptionEntryViewModel sevm)
                {
                    sevm.ReevaluateIsSelected();
                }

                foreach (EntryViewModel child in entryViewmodel.Children)
                {
                    RecursivelyResetIsSelected(child);
                }
            }

            // Tab 0 is Add Projects
            if (tabIndex == 0)
            {
                foreach (EntryViewModel entryViewmodel in Hubs)
                {
                    RecursivelyResetIsSelected(entryViewmodel);
                }
                return;
            }

            // Tab 1 is My Selections
            if (tabIndex == 1)
            {
                // The list is rebuilt from scratch on every visit, so subscriptions selected or
                // removed in the tree since the last visit appear correctly.
                MySelectionsItems.Clear();
                foreach (var sub in _selectionManager.Subscriptions)
                {
                    MySelectionsItems.Add(new MySelectionsItemViewModel(sub, _selectionManager.IsSelected, _selectionManager.IsError, MySelectionsItem_SelectionChanged));
                }
                return;
            }
        }
        #endregion

        /// <summary>
        /// Tree checkbox toggles and My Selections toggles follow the same path: update the
        /// SelectionManager, then recompute the derived state in OnSelectionChanged.
        /// </summary>
        private void SubscriptionEntry_SelectionChanged(SubscriptionEntryViewModel e, bool newValue)
        {
            if (newValue)
            {
                _selectionManager.Select(e);
            }
            else
            {
                _selectionManager.Deselect(e);
            }

            OnSelectionChanged();
            return;
        }

        private void MySelectionsItem_SelectionChanged(ISubscription e, bool newValue)
        {
            if (newValue)
            {
                _selectionManager.Select(e);
            }
            else
            {
                _selectionManager.Deselect(e);
            }

            OnSelectionChanged();
            return;
        }

        /// <summary>
        /// Recomputes all selection-derived state from the SelectionManager. For example, with a
        /// limit of 60 and 61 selected, CanSave becomes false and the limit flag true, while at
        /// exactly 60 saving is allowed. If 3 subscriptions existed at open and 1 has been
        /// deselected, numRemovals is 1, IsRemovingProjects turns true and the singular removal
        /// texts are chosen.
        /// </summary>
        private void OnSelectionChanged()
        {
            int numSelected = _selectionManager.Subscriptions.Count;
            CanSave = numSelected <= MaxNumSelections;
            ProjectSelectionLimitExceeded = numSelected > MaxNumSelections;

            // A removal is an initial subscription with no match in the current selection. Newly
            // added selections do not affect this count.
            int numRemovals = _initialSubscriptions.Count(initialSub 
                => !_selectionManager.Subscriptions.Any(s => SelectionManager.DoesSubscriptionMatch(initialSub, s)));

            IsRemovingProjects = numRemovals > 0;
            UpdateSelectionMessage(numSelected, numRemovals);
        }
    }
}

/*
 * Lets the user choose project subscriptions in one of two dialogs, picked by the
 * EnableProjectSelectionWithSearch flag. Show first checks entitlement: the user must be
 * authenticated and at least one enabled remote file system must report entitled, or nothing
 * opens. The legacy path hands the whole edited list to the subscription manager. The search path
 * diffs the selection against the current CW subscriptions and sends only additions and removals.
 * Each dialog stays in a field until its Closed handler clears it, so a repeated Show activates
 * the open window and Close shuts the one matching the flag.
 */
using System.Windows;
using Autodesk.Common.Logging;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection.Analytics;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.Applications.Tray.Presenters
{
    internal class ProjectSelectionPresenter : IProjectSelectionPresenter
    {
        // Legacy dialog
        private ProjectSelectionDialog? _dialog;

        // CW dialog
        private ProjectSelectionWithSearchDialog? _dialogWithSearch;

        private readonly ILogger _logger;
        private readonly IConnectingProjectsPresenter _connectProjectsPresenter;
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IAuthenticator _authenticator;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;
        private readonly IValidatedFeatureFlags _validatedFeatureFlags;
        private readonly ISubscriptionFactory _subscriptionFactory;
        private readonly ICWProjectProvider _cwProjectProvider;
        private readonly IProjectSelectionAnalytics _analytics;
        /// <summary>
        /// Snapshot of the remote file systems that were enabled at construction; entitlement
        /// checks and the legacy view model see only these.
        /// </summary>
        private readonly IRemoteFileSystem[] _remoteFileSystems;

        public ProjectSelectionPresenter(
            IConnectingProjectsPresenter connectProjectsPresenter,
            ISubscriptionManager subscriptionManager,
            IEnumerable<IRemoteFileSystem> remoteFileSystems,
            IUserInterfaceContext userInterfaceContext,
            IAuthenticator authenticator,
            IShowUrlCommandFactory showUrlCommandFactory,
            IValidatedFeatureFlags validatedFeatureFlags,
            ISubscriptionFactory subscriptionFactory,
            ICWProjectProvider cwProjectProvider,
            IProjectSelectionAnalytics analytics,
            ILogger logger)
        {
            connectProjectsPresenter.IsNotNull(nameof(connectProjectsPresenter));
            remoteFileSystems.IsNotNull(nameof(remoteFileSystems));
            subscriptionManager.IsNotNull(nameof(subscriptionManager));
            userInterfaceContext.IsNotNull(nameof(userInterfaceContext));
            authenticator.IsNotNull(nameof(authenticator));
            showUrlCommandFactory.IsNotNull(nameof(showUrlCommandFactory));
            validatedFeatureFlags.IsNotNull(nameof(validatedFeatureFlags));
            subscriptionFactory.IsNotNull(nameof(subscriptionFactory));
            cwProjectProvider.IsNotNull(nameof(cwProjectProvider));
            analytics.IsNotNull(nameof(analytics));
            logger.IsNotNull(nameof(logger));

            _connectProjectsPresenter = connectProjectsPresenter;
            _logger = logger.CreateContextLogger(new[] { nameof(ProjectSelectionPresenter) }, null);
            _remoteFileSystems = remoteFileSystems.Where(r => r.IsEnabled).ToArray();
            _subscriptionManager = subscriptionManager;
            _userInterfaceContext = userInterfaceContext;
            _authenticator = authenticator;
            _showUrlCommandFactory = showUrlCommandFactory;
            _validatedFeatureFlags = validatedFeatureFlags;
            _subscriptionFactory = subscriptionFactory;
            _cwProjectProvider = cwProjectProvider;
            _analytics = analytics;
            _dialog = null;
            _dialogWithSearch = null;
        }

        /// <summary>
        /// Being async void, Show cannot be awaited and returns to its caller at the first await
        /// that does not complete at once. ConfigureAwait(true) resumes on the captured context, so
        /// when Show is called from the UI thread the dialogs are built there.
        /// </summary>
        public async void Show(bool userInitiated, bool hasUserChanged = false)
        {
            if (await IsEntitledAsync().ConfigureAwait(true))
            {
                IReadOnlyCollection<ISubscription> subscriptions =
                    _subscriptionManager.GetAll();

                if (_validatedFeatureFlags.EnableProjectSelectionWithSearch)
                {
                    await ShowCWProjectSelectionAsync();
                }
                else
                {
                    ShowLegacyProjectSelection(subscriptions);
                }
            }
        }

        private void ShowLegacyProjectSelection(IReadOnlyCollection<ISubscription> subscriptions)
        {
            // The field stays set until Closed fires, so a repeated Show brings the open window to
            // the front instead of opening a second one.
            if (_dialog != null)
            {
                _dialog.Activate();
                return;
            }

            // Built once, outside the loop, so a reopened dialog still holds the user's edits from
            // the previous pass.
            var viewModel = new ProjectSelectionViewModel(
                _userInterfaceContext,
                _showUrlCommandFactory,
                _remoteFileSystems,
                subscriptions.SubscribedOrAttemptedSubscribe(),
                subscriptions.FailedToSubscribe(),
                subscriptions.FailedToUnsubscribe(),
                _subscriptionManager,
                _subscriptionFactory);

            var subscribedProjects = 0;

            // The count is reset on each pass, so a cancelled dialog leaves it at 0 and ends the
            // loop. After an OK the dialog reopens while the subscribed count exceeds
            // ProjectSubscriptionLimit: with a limit of 10, 12 subscribed gives another pass and
            // 10 ends it.
            do
            {
                subscribedProjects = 0;
                _dialog = new ProjectSelectionDialog(viewModel);
                _dialog.SetupWpfWindowToHostInWinforms();

                _dialog.Closed += (sender, e) =>
                {
                    _dialog = null;
                };

                // ShowDialog blocks until the window closes, and only a true result applies
                // changes.
                if (_dialog.ShowDialog() == true)
                {
                    _subscriptionManager.SetSubscriptionsAsync(viewModel.Subscriptions, CancellationToken.None)
                        .AwaitTaskToPropagateExceptions();
                    _connectProjectsPresenter.Show();

                    // Read back from the manager after the save, not from the view model, so the
                    // loop tests what was actually stored.
                    subscribedProjects = _subscriptionManager.GetAll().Subscribed().Count;
                }
            }
            while (subscribedProjects > _subscriptionManager.ProjectSubscriptionLimit);
        }

        private async Task ShowCWProjectSelectionAsync()
        {
            if (_dialogWithSearch != null)
            {
                _dialogWithSearch.Activate();
                return;
            }

            _logger.Log(LogType.Info, "ShowCWProjectSelectionAsync entry");
            // The current CW subscriptions seed the dialog and, after OK, are the baseline for the
            // diff below.
            var subscribedProjects = _subscriptionManager.GetSubscribedCWProjects();
            _logger.Log(LogType.Info, "Subscribed CW projects loaded: count={Count}", subscribedProjects.Count);

            var viewModel = new ProjectSelectionWithSearchViewModel(
                _userInterfaceContext,
                _showUrlCommandFactory,
                _subscriptionManager.ProjectSubscriptionLimit,
                _cwProjectProvider,
                subscribedProjects,
                _analytics);

            _dialogWithSearch = new ProjectSelectionWithSearchDialog(viewModel);
            _dialogWithSearch.SetupWpfWindowToHostInWinforms();

            _dialogWithSearch.Closed += (sender, e) =>
            {
                _dialogWithSearch = null;
            };

            // A false or null result leaves subscriptions untouched.
            if (_dialogWithSearch.ShowDialog() != true)
            {
                _logger.Log(LogType.Info, "Dialog cancelled");
                return;
            }

            _logger.Log(LogType.Info, "Dialog confirmed (OK)");

            // SelectedProjects = full selection state from dialog (entries not in subscribedProjects are new).
            // Any subscribedProject not in SelectedProjects is a removal.
            var selectedEntries = viewModel.SelectedProjects.ToList();
            // Both sets compare IDs without regard to case, so P1 and p1 are the same project.
            // Subscribed {A, B} with selected {B, C} yields A to unsubscribe and C to subscribe,
            // and B is left alone.
            var selectedIds = new HashSet<string>(
                selectedEntries.Select(p => p.ProjectId),
                StringComparer.OrdinalIgnoreCase);
            var subscribedIds = new HashSet<string>(
                subscribedProjects.Select(p => p.ProjectId),
                StringComparer.OrdinalIgnoreCase);

            var projectIdsToUnsubscribe = subscribedProjects
                .Where(p => !selectedIds.Contains(p.ProjectId))
                .Select(p => p.ProjectId)
                .ToList();

            var projectsToSubscribe = selectedEntries
                .Where(p => !subscribedIds.Contains(p.ProjectId))
                .SelectMany(entry =>
                {
                    // A new subscription needs its hub from the view model's cache. When the hub
                    // is missing, the project is logged and yields an empty sequence, so it is
                    // neither subscribed nor counted.
                    var hub = viewModel.GetHub(entry.ProjectInfo.HubId);
                    if (hub != null)
                        return [(hub, entry.ProjectInfo)];
                    _logger.Log(LogType.Warning, "Skipping subscribe for project {ProjectId}: hub {HubId} not found in cache",
                        entry.ProjectInfo.ProjectId, entry.ProjectInfo.HubId);
                    return Array.Empty<(CWHubInfo, CWProjectInfo)>();
                })
                .ToList();

            _logger.Log(LogType.Info, "CW subscription changes: toSubscribe={ToSubscribeCount}, toUnsubscribe={ToUnsubscribeCount}",
                projectsToSubscribe.Count, projectIdsToUnsubscribe.Count);

            // With no change in either direction, the manager is not called and no progress window
            // appears.
            if (projectIdsToUnsubscribe.Count > 0 || projectsToSubscribe.Count > 0)
            {
                // Pending work is flagged and the connecting-projects window shown before the
                // request starts; each failure path below clears the flag, but the success path
                // does not clear it here.
                _connectProjectsPresenter.SetPendingWork();
                _connectProjectsPresenter.Show();

                try
                {
                    // Failures differ only in logging: cancellation logs nothing, a rejected
                    // operation logs its message, and anything else logs the full exception.
                    await _subscriptionManager.SetCWSubscriptionsAsync(
                        projectIdsToUnsubscribe, projectsToSubscribe, CancellationToken.None);
                }
                catch (OperationCanceledException)
                {
                    _connectProjectsPresenter.ClearPendingWork();
                }
                catch (InvalidOperationException ex)
                {
                    _connectProjectsPresenter.ClearPendingWork();
                    _logger.Log(LogType.Error, "Subscription operation rejected: {Message}", ex.Message);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _connectProjectsPresenter.ClearPendingWork();
                    _logger.Log(LogType.Error, null, null, ex, "Unexpected error during subscription operation");
                }
            }
            else
            {
                _logger.Log(LogType.Info, "No CW subscription changes to process");
            }
        }

        private async Task<bool> IsEntitledAsync()
        {
            var isEntitled = false;

            // An unauthenticated user is treated as not entitled, and no remote file system is
            // queried.
            if (_authenticator.IsAuthenticated())
            {
                // All checks start together and are awaited as a group; Task.WhenAll keeps results
                // in input order, which lets Zip pair each result with its file system.
                var tasks = _remoteFileSystems.Select(r => r.IsEntitledAsync(new Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext(), CancellationToken.None));
                var results = await Task.WhenAll(tasks).ConfigureAwait(true);
                foreach (var (rfs, entitled) in _remoteFileSystems.Zip(results, (r, t) => (r, t)))
                {
                    _logger.Log(LogType.Info, "Entitlement check: rfs={RfsType}, entitled={Entitled}",
                        rfs.RemoteFileSystemType, entitled ?? false);
                }
                // Entitlement needs at least one true result, and null counts as not entitled:
                // [null, false, true] gives true, [null, false] gives false, and no enabled file
                // systems gives false.
                isEntitled = results.Any(t => t.HasValue && t.Value);
            }

            _logger.Log(LogType.Info, "IsEntitledAsync result: isEntitled={IsEntitled}", isEntitled);
            return isEntitled;
        }

        public void Close()
        {
            // Only the dialog for the flag's current value is closed, and only while visible; a
            // dialog that was never opened or is already closed is left alone.
            if (_validatedFeatureFlags.EnableProjectSelectionWithSearch)
            {
                if (_dialogWithSearch is { IsVisible: true })
                {
                    _dialogWithSearch.Close();
                }
            }
            else
            {
                if (_dialog is { IsVisible: true })
                {
                    _dialog.Close();
                }
            }
        }
    }
}

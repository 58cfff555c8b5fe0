using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Autodesk.Common.Logging;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Imports a project subscription list at startup: per-user (reset-recovery) list first,
    /// then the machine-wide Program Data list — skipping entirely for established users.
    /// </summary>
    internal sealed class ProjectSubscriptionImportLauncher : IProjectSubscriptionImportLauncher
    {
        private readonly IProgramDataProjectSubscriptionListReader _programDataReader;
        private readonly ILocalAppDataProjectSubscriptionListConsumer _localAppDataConsumer;
        private readonly ISubscriber _subscriber;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IProjectSubscriptionImportLauncherSettings _settings;
        private readonly IConnectingProjectsPresenter _connectingProjectsPresenter;
        private readonly IUserInterfaceContext _uiContext;
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSubscriptionImportLauncher"/> class.
        /// </summary>
        /// <param name="programDataReader">Reads the machine-wide Program Data project subscription list.</param>
        /// <param name="localAppDataConsumer">Consumes the per-user reset-recovery project subscription list.</param>
        /// <param name="subscriber">Resolves project GUIDs into subscriptions (folder path + drive type).</param>
        /// <param name="subscriptionManager">Provides subscription count and project subscription limit.</param>
        /// <param name="settings">Provides import gating settings.</param>
        /// <param name="connectingProjectsPresenter">Shows the working dialog while jobs are queued.</param>
        /// <param name="uiContext">Executes GUI actions.</param>
        /// <param name="logger">Logs the import outcome.</param>
        public ProjectSubscriptionImportLauncher(
            IProgramDataProjectSubscriptionListReader programDataReader,
            ILocalAppDataProjectSubscriptionListConsumer localAppDataConsumer,
            ISubscriber subscriber,
            ISubscriptionManager subscriptionManager,
            IProjectSubscriptionImportLauncherSettings settings,
            IConnectingProjectsPresenter connectingProjectsPresenter,
            IUserInterfaceContext uiContext,
            ILogger logger)
        {
            _programDataReader = programDataReader;
            _localAppDataConsumer = localAppDataConsumer;
            _subscriber = subscriber;
            _subscriptionManager = subscriptionManager;
            _settings = settings;
            _connectingProjectsPresenter = connectingProjectsPresenter;
            _uiContext = uiContext;
            _logger = logger.CreateContextLogger(nameof(ProjectSubscriptionImportLauncher));
        }

        /// <inheritdoc/>
        public async Task<bool> ImportProjectSubscriptionsAsync()
        {
            // Import runs when either gate is open; each source below re-checks its own gate, so
            // reset recovery can still run while the admin import is off.
            if (!_settings.IsResetRecoveryEnabled && !_settings.IsAdminImportEnabled)
            {
                _logger.Debug("Project subscription import is disabled; skipping project subscription list import.");
                return false;
            }

            // A project counts as subscribed even if the subscribe was only attempted, so a user
            // whose earlier subscribes failed is not treated as first-run and gets no list
            // imported again.
            bool isFirstRun = !_subscriptionManager.GetAll().SubscribedOrAttemptedSubscribe().Any();

            if (!isFirstRun)
            {
                _logger.Debug("User already has subscriptions; skipping first-run project subscription list import.");
                return false;
            }

            var localAppDataResult = await TryImportLocalAppDataListAsync().ConfigureAwait(false);
            // Null means "no per-user list", which falls through to the machine-wide list; false
            // from the per-user list stops there. A null from the machine-wide step ends as false.
            return localAppDataResult ?? await TryImportProgramDataListAsync().ConfigureAwait(false) ?? false;
        }

        /// <summary>
        /// Imports the per-user reset-recovery list, if reset recovery is enabled for this user.
        /// </summary>
        /// <returns>Null when there is no local-appdata list, otherwise whether jobs were queued.</returns>
        private async Task<bool?> TryImportLocalAppDataListAsync()
        {
            if (!_settings.IsResetRecoveryEnabled)
            {
                return null;
            }

            // Consume may use up the per-user list, so a later start will not find it again even
            // when this import queues nothing.
            var localAppDataIds = _localAppDataConsumer.Consume();
            if (localAppDataIds.Count == 0)
            {
                return null;
            }

            return await CreateSubscriptionJobsAsync(localAppDataIds, "per-user reset-recovery")
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Imports the machine-wide Program Data list once per new/reset user, if admin import is enabled.
        /// </summary>
        /// <returns>Null when the machine-wide import is disabled, otherwise whether jobs were queued.</returns>
        private async Task<bool?> TryImportProgramDataListAsync()
        {
            // AdminImport is true only when both the administrator policy and the feature flag are
            // on.
            if (!_settings.IsAdminImportEnabled)
            {
                return null;
            }

            var programDataIds = _programDataReader.Read();
            return await CreateSubscriptionJobsAsync(programDataIds, "machine-wide").ConfigureAwait(false);
        }

        /// <summary>
        /// Enforces the subscription limit against a subscription-list import, ignoring the whole
        /// list when it exceeds the limit. Does not consume any work.
        /// </summary>
        /// <param name="projectIds">Project GUIDs read from the list (normalized by the reader).</param>
        /// <param name="source">Description of the list source (for example, "machine-wide").</param>
        /// <returns>The project GUIDs unchanged when within the limit, otherwise an empty list.</returns>
        private IReadOnlyCollection<string> EnforceSubscriptionLimit(IReadOnlyCollection<string> projectIds, string source)
        {
            int limit = _subscriptionManager.ProjectSubscriptionLimit;
            // The whole list is dropped, not cut down: with a limit of 50, a list of 51 imports
            // nothing, while a list of 50 imports all 50.
            if (projectIds.Count > limit)
            {
                _logger.Warning(
                    "The {Source} project subscription list contains {Count} project(s), exceeding the limit of {Limit}; ignoring the list.",
                    source,
                    projectIds.Count.ToString(CultureInfo.InvariantCulture),
                    limit.ToString(CultureInfo.InvariantCulture));

                return Array.Empty<string>();
            }

            return projectIds;
        }

        /// <summary>
        /// Resolves the project GUIDs and queues subscription jobs without configuring rollback.
        /// Results carry per-project outcomes rather than a strict transaction, so the working
        /// dialog is cleared when resolution produces nothing to subscribe.
        /// </summary>
        /// <param name="projectIds">Project GUIDs read from the list (normalized by the reader).</param>
        /// <param name="source">Description of the list source (for logging).</param>
        /// <returns>Whether at least one subscription job was queued.</returns>
        private async Task<bool> CreateSubscriptionJobsAsync(
            IReadOnlyCollection<string> projectIds,
            string source)
        {
            // An empty or over-limit list returns false before the working dialog opens, so there
            // is nothing to clear.
            var boundedIds = EnforceSubscriptionLimit(projectIds, source);
            if (boundedIds.Count == 0)
            {
                return false;
            }

            var projectIdsToSubscribe = boundedIds.Select(id => new ProjectId(id)).ToList();

            _logger.Information(
                "Queuing subscription jobs for {Count} project(s) from the subscription list.",
                projectIdsToSubscribe.Count.ToString(CultureInfo.InvariantCulture));

            // Show the working dialog while jobs are queued, in case import takes several minutes.
            await _uiContext.ExecuteOnUIThreadAsync(_connectingProjectsPresenter.SetPendingWork)
                .ConfigureAwait(false);

            IModifySubscriptionsResult result;
            try
            {
                // No projects are removed and the token never cancels, so this call only adds
                // subscriptions.
                result = await _subscriber.ModifySubscriptionsAsync(
                    projectIdsToSubscribe,
                    Array.Empty<SubscriptionUniqueId>(),
                    CancellationToken.None).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Every failure path clears the pending work that was set above, so the working
                // dialog is never left waiting.
                await _uiContext.ExecuteOnUIThreadAsync(_connectingProjectsPresenter.ClearPendingWork)
                    .ConfigureAwait(false);
                _logger.Warning("Project subscription list import cancelled during shutdown.");
                return false;
            }
            catch (Exception ex) when (ex is IExpectedException)
            {
                // Expected failures: log a warning and skip the import so the tray still launches.
                await _uiContext.ExecuteOnUIThreadAsync(_connectingProjectsPresenter.ClearPendingWork)
                    .ConfigureAwait(false);
                _logger.Warning(ex, "Failed to resolve projects for the subscription list import.");
                return false;
            }
            catch (Exception ex)
            {
                await _uiContext.ExecuteOnUIThreadAsync(_connectingProjectsPresenter.ClearPendingWork)
                    .ConfigureAwait(false);
                _logger.Error(
                    ex,
                    "Unexpected failure while queuing subscription jobs for the project subscription list import.");
                // Unexpected failures are rethrown after cleanup; only expected and cancellation
                // failures are turned into false.
                throw;
            }

            // Only Success outcomes count. With 3 listed projects, 1 success and 2 failures, the
            // import still returns true.
            int subscribedCount = result.SubscribeResultsByProjectId.Values
                .Count(r => r == SubscribeResult.Success);
            if (subscribedCount == 0)
            {
                await _uiContext.ExecuteOnUIThreadAsync(_connectingProjectsPresenter.ClearPendingWork)
                    .ConfigureAwait(false);
                _logger.Warning(
                    "None of the {Count} listed project(s) could be subscribed; nothing was queued.",
                    projectIdsToSubscribe.Count.ToString(CultureInfo.InvariantCulture));
                return false;
            }

            // The dialog is shown only once at least one job has been queued.
            await _uiContext.ExecuteOnUIThreadAsync(_connectingProjectsPresenter.Show)
                .ConfigureAwait(false);

            _logger.Information(
                "Queued subscription jobs for {SubscribedCount} of {Count} listed project(s).",
                subscribedCount.ToString(CultureInfo.InvariantCulture),
                projectIdsToSubscribe.Count.ToString(CultureInfo.InvariantCulture));

            return true;
        }
    }
}

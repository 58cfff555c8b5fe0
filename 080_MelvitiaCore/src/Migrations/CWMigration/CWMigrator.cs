/*
 * Migrates legacy subscriptions for one drive type into project-based subscription records, and
 * keeps a per-drive migration status in user settings. TryMigrateAsync uses IsMigrationRequired to
 * decide whether to run, based on the feature flag, the stored status and an optional version
 * check. It then marks the drive Pending and runs behind a single-slot semaphore. Inside, it waits
 * for authentication, the sign-in workflow gate, a matching user and connectivity, then calls
 * MigrateSubscriptionsAsync. That method fetches hubs and projects, matches each legacy
 * subscription, writes it through the subscription writer and records it in the migration
 * repository, so later runs skip projects already done. Each status change (Pending, Completed,
 * Failed or NotRequired) is also sent to the reporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Migrations.CWMigration;

/// <summary>
/// One instance owns one semaphore shared by every drive type, so concurrent calls for different
/// drive types also wait for each other.
/// </summary>
internal sealed class CWMigrator : ICWMigrator, IDisposable
{
    /// <summary>
    /// The same object as Configuration, kept under its wider type so IsMigrationRequired can read
    /// per-drive status, the version-based flag, the target version and
    /// HasAnyDriveMigrationStarted.
    /// </summary>
    private ICWMigrationConfiguration _configuration;
    private readonly IAuthenticator _authenticator;
    private readonly Common.Contracts.Interfaces.IConnectivityManager _connectivityManager;
    private readonly ICWMigrationReporter _reporter;
    private readonly IUserSettingsManager _userSettingsManager;
    private readonly ISubscriptionManagerStorage _legacyStorage;
    private readonly IProjectManager _projectManager;
    private readonly IFeatureFlags _featureFlags;
    private readonly ICWSubscriptionWriter _subscriptionWriter;
    private readonly ILegacyMigrationRepository _legacyMigrationRepository;
    private readonly IMigrationVersionChecker _versionChecker;
    private readonly ISignInWorkflowGate _signInWorkflowGate;
    private readonly IUserIdentitySnapshot _userIdentitySnapshot;
    private readonly ILogger _logger;

    /// <summary>
    /// Created with initial and maximum count 1, so at most one TryMigrateAsync body runs past the
    /// lock at a time; it is released in that method's finally block.
    /// </summary>
    private readonly SemaphoreSlim _migrationLock;

    /// <summary>
    /// Looked up with the default case-sensitive comparer, so only these two exact drive type
    /// strings have a settings key; SetMigrationStatus ignores every other value apart from logging
    /// a warning.
    /// </summary>
    private static readonly Dictionary<string, string> DriveTypeToSettingsKey = new Dictionary<string, string>
    {
        { "Autodesk.DataSourceType.BIMDocs", "CWMigrationStatus_Forma" },
        { "Autodesk.DataSourceType.Fusion", "CWMigrationStatus_Fusion" },
    };
    
    public CWMigrator(IAuthenticator authenticator,
        Common.Contracts.Interfaces.IConnectivityManager connectivityManager,
        ICWMigrationReporter reporter,
        ICWMigrationConfiguration configuration,
        IUserSettingsManager userSettingsManager,
        ISubscriptionManagerStorage legacyStorage,
        IProjectManager projectManager,
        IFeatureFlags featureFlags,
        ICWSubscriptionWriter subscriptionWriter,
        ILegacyMigrationRepository legacyMigrationRepository,
        IMigrationVersionChecker versionChecker,
        ISignInWorkflowGate signInWorkflowGate,
        IUserIdentitySnapshot userIdentitySnapshot,
        ILogger logger)
    {
        // The null check is on the next line; a null configuration still throws there, so no
        // instance is ever built without one.
        _configuration = configuration;
        Configuration = _configuration ?? throw new ArgumentNullException(nameof(configuration));
        _authenticator = authenticator ?? throw new ArgumentNullException(nameof(authenticator));
        _connectivityManager = connectivityManager ?? throw new ArgumentNullException(nameof(connectivityManager));
        _reporter = reporter ?? throw new ArgumentNullException(nameof(reporter));
        _userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
        _legacyStorage = legacyStorage ?? throw new ArgumentNullException(nameof(legacyStorage));
        _projectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
        _featureFlags = featureFlags ?? throw new ArgumentNullException(nameof(featureFlags));
        _subscriptionWriter = subscriptionWriter ?? throw new ArgumentNullException(nameof(subscriptionWriter));
        _legacyMigrationRepository = legacyMigrationRepository ?? throw new ArgumentNullException(nameof(legacyMigrationRepository));
        _versionChecker = versionChecker ?? throw new ArgumentNullException(nameof(versionChecker));
        _signInWorkflowGate = signInWorkflowGate ?? throw new ArgumentNullException(nameof(signInWorkflowGate));
        _userIdentitySnapshot = userIdentitySnapshot ?? throw new ArgumentNullException(nameof(userIdentitySnapshot));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // Count 1 with maximum 1 makes this a mutex usable across awaits, which a lock statement
        // cannot span.
        _migrationLock = new SemaphoreSlim(1, 1);
    }

    /// <summary>
    /// Exposes the configuration checked in the constructor; TryMigrateAsync reads
    /// RequiresAuthenticated from it.
    /// </summary>
    public IMigrationConfiguration Configuration { get; }

    /// <summary>
    /// The whole migration hangs on this one flag: when it is false, IsMigrationRequired returns
    /// false and MarkNotRequiredIfMigrationIsSkipped makes no transition, so the stored status
    /// stays as it was for a later run with the flag on.
    /// </summary>
    public bool CanMigrate()
    {
        return _featureFlags.EnableProjectSelectionWithSearch;
    }

    /// <summary>
    /// A drive type with no settings key causes no write and no exception, only a warning, so
    /// callers cannot detect the skipped write.
    /// </summary>
    public void SetMigrationStatus(string driveType, MigrationStatus status)
    {
        var key = GetMigrationStatusKeyFromDriveType(driveType);
        if (key == null)
        {
            _logger.Log(LogType.Warning, "Unknown drive type for migration status: {DriveType}", driveType);
            return;
        }

        _logger.Log(LogType.Debug, "SetMigrationStatus: driveType={DriveType} status={Status}", driveType, status);
        _userSettingsManager.AddOrUpdate(key, status);
    }

    public async Task TryMigrateAsync(string driveType, CancellationToken cancellationToken = default)
    {
        _logger.Log(LogType.Debug, "TryMigrateAsync: driveType={DriveType}", driveType);

        // Fast path: no lock needed — if migration is not required, exit immediately without blocking.
        if (!IsMigrationRequired(driveType))
        {
            _logger.Log(LogType.Debug, "TryMigrateAsync: migration not required for driveType={DriveType}, checking NotRequired transition", driveType);
            MarkNotRequiredIfMigrationIsSkipped(driveType);
            return;
        }

        // Set Pending eagerly before acquiring the lock. Multiple overlapping TryMigrateAsync
        // calls (e.g. BIMDocs and Fusion both invoked during startup) can each reach the lock
        // queue; the first to win releases and transitions to Completed/Failed, but the second
        // that was already queued would then see Completed in the double-check and silently skip,
        // leaving any subscriptions that failed on the first attempt with no retry.
        // Eager Pending ensures every queued call passes IsMigrationRequired after acquiring the
        // lock (Pending is accepted), while the state machine remains Pending -> Completed/Failed.
        _logger.Log(LogType.Debug, "TryMigrateAsync: marking driveType={DriveType} as Pending before acquiring lock", driveType);
        SetMigrationStatus(driveType, MigrationStatus.Pending);
        _reporter.NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs.StatusOnly(driveType, MigrationStatus.Pending));

        _logger.Log(LogType.Debug, "TryMigrateAsync: migration required for driveType={DriveType}, acquiring lock", driveType);
        // If cancellation fires while waiting here, the exception is thrown before the try block,
        // so neither the cancellation handler nor the finally runs; the semaphore was never taken,
        // and the status stays Pending from the eager write above.
        await _migrationLock.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // Re-check inside the lock — another caller may have completed or failed while we waited.
            if (!IsMigrationRequired(driveType))
            {
                _logger.Log(LogType.Debug, "TryMigrateAsync: double-check — migration no longer required for driveType={DriveType}", driveType);
                MarkNotRequiredIfMigrationIsSkipped(driveType);
                return;
            }

            // Polls until authenticated with no time limit; only the token ends the wait, and its
            // cancellation reaches the OperationCanceledException handler below.
            if (Configuration.RequiresAuthenticated && !_authenticator.IsAuthenticated())
            {
                await WaitForAuthenticationAsync(cancellationToken);
            }

            // Wait until no other connector workflow (e.g. drive selection with sign-in) is
            // pending or running.
            await _signInWorkflowGate.WaitUntilIdleAsync(cancellationToken).ConfigureAwait(false);

            // Re-check after the gate.
            if (!IsMigrationRequired(driveType))
            {
                MarkNotRequiredIfMigrationIsSkipped(driveType);
                return;
            }

            // Ensure the extension is authenticated — the sign-in workflow may have restored it.
            if (Configuration.RequiresAuthenticated && !_authenticator.IsAuthenticated())
            {
                await WaitForAuthenticationAsync(cancellationToken);
            }

            // If the current user is not the one who owns the legacy data, skip migration so a
            // future login by the correct user can retry.
            // Reading _authenticator.UserId here (after all waits) ensures we see the current user
            // rather than a stale snapshot from before sign-in completed.
            var authenticatedUserId = _authenticator.UserId;
            // When no last known user is stored (null or empty), migration goes ahead for whoever
            // is signed in; otherwise the IDs must match ignoring case.
            var storedUserId = _userIdentitySnapshot.LastKnownUserId;
            if (!string.IsNullOrEmpty(storedUserId) && !string.Equals(authenticatedUserId, storedUserId, StringComparison.InvariantCultureIgnoreCase))
            {
                _logger.Log(LogType.Info, "Skipping CW migration for driveType={DriveType}: current authenticated user does not match the user who owns the legacy data.", driveType);
                // Returning here keeps the Pending status written before the lock, so the next
                // call passes IsMigrationRequired and checks the user again.
                return;
            }

            // Connectivity means both the connectivity manager reporting Online and the operating
            // system reporting a network; the wait polls both until true or cancelled.
            if (!IsOnline()) { await WaitForConnectivityAsync(cancellationToken); }

            await MigrateSubscriptionsAsync(driveType, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException ocEx)
        {
            _logger.Log(LogType.Warning, "CW migration cancelled for drive type {DriveType}", driveType);
            _logger.Log(LogType.Debug, "TryMigrateAsync: cancellation — status set to Pending for resume on next startup");
            // Resetting to Pending makes IsMigrationRequired resume this drive on the next call;
            // the rethrow lets the caller see the cancellation, and the reported counts are zero
            // because no totals are known at this point.
            SetMigrationStatus(driveType, MigrationStatus.Pending);
            _reporter.NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs.Interrupted(driveType, MigrationOutcomeKind.PendingCancelled, ocEx.GetType().Name, 0, 0, null));
            throw;
        }
        catch (Exception ex) when (!ex.IsKnownProgrammingException())
        {
            _logger.Log(LogType.Error, null, null, ex, "CW migration failed for drive type {DriveType}", driveType);
            _logger.Log(LogType.Debug, "TryMigrateAsync: unhandled exception — status set to Pending for resume on next startup");
            SetMigrationStatus(driveType, MigrationStatus.Pending);
            _reporter.NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs.Interrupted(driveType, MigrationOutcomeKind.PendingException, ex.GetType().Name, 0, 0, null));
        }
        finally
        {
            _logger.Log(LogType.Debug, "TryMigrateAsync: releasing lock for driveType={DriveType}", driveType);
            // Runs on every exit after the lock was taken, including the early returns from the
            // re-checks and the user mismatch.
            _migrationLock.Release();
        }
    }

    /// <summary>
    /// Called only from TryMigrateAsync while the semaphore is held. Drive types are compared
    /// ignoring case here, unlike the case-sensitive settings key lookup.
    /// </summary>
    private async Task MigrateSubscriptionsAsync(string driveType, CancellationToken cancellationToken)
    {
        var legacySubscriptions = _legacyStorage.GetAll()
            .Where(s => string.Equals(s.DriveType, driveType, StringComparison.OrdinalIgnoreCase))
            .ToList();

        // With nothing to migrate, the drive goes straight to Completed with zero counts and no
        // fetch.
        if (legacySubscriptions.Count == 0)
        {
            _logger.Log(LogType.Info, "No migratable legacy subscriptions found for drive type {DriveType}", driveType);
            SetMigrationStatus(driveType, MigrationStatus.Completed);
            _reporter.NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs.WithResults(driveType, MigrationStatus.Completed, 0, 0, Array.Empty<string>()));
            return;
        }

        _logger.Log(LogType.Info, "Starting CW migration for {Count} {DriveType} subscription(s)", legacySubscriptions.Count, driveType);

        List<IHub> hubs;
        List<IProject> projects;

        try
        {
            // Hubs and then projects are fetched one after the other, and both must succeed before
            // any matching starts, because the matcher is built from both lists.
            var hubsTask = _projectManager.GetHubsAsync(driveType).ConfigureAwait(false);
            var hubsResult = await hubsTask;
            hubs = hubsResult.ToList();

            var projectsTask = _projectManager.GetProjectsAsync(driveType).ConfigureAwait(false);
            var projectsResult = await projectsTask;
            projects = projectsResult.ToList();
        }
        catch (Exception ex) when (ex is System.Net.Http.HttpRequestException || ex is ExpectedHttpException)
        {
            _logger.Log(LogType.Warning, null, null, ex, "Network error fetching CW data during migration for {DriveType} — will retry on next startup", driveType);
            // The names come from repository lookups by folder ID, not from the failed fetch, so
            // subscriptions migrated in an earlier run are left out.
            var unmigratedNames = GetUnmigratedProjectNames(legacySubscriptions);
            // Legacy count minus unmigrated names, which is the number already holding a Completed
            // record; for example 5 legacy subscriptions with 2 unmigrated gives 3. Fetch errors
            // other than these two HTTP types propagate to TryMigrateAsync, which also sets
            // Pending.
            int remainingFetchError = legacySubscriptions.Count - unmigratedNames.Count;
            SetMigrationStatus(driveType, MigrationStatus.Pending);
            _reporter.NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs.Interrupted(driveType, MigrationOutcomeKind.PendingFetchError, ex.GetType().Name, remainingFetchError, legacySubscriptions.Count, unmigratedNames));
            return;
        }

        _logger.Log(LogType.Debug, "MigrateSubscriptionsAsync: fetched {HubCount} hub(s) and {ProjectCount} project(s) for {DriveType} matching", hubs.Count, projects.Count, driveType);

        // Cancelling after the fetch throws to TryMigrateAsync, which sets Pending before any
        // write is made.
        cancellationToken.ThrowIfCancellationRequested();

        // Each subscription that finishes its loop iteration increments exactly one of these
        // counters: migrated, archived, unavailable from a failed match, match failed, no metadata
        // or null project. The failed name list holds every category except migrated.
        var matcher = new CWSubscriptionMatcher(hubs, projects, _logger);
        int migratedCount = 0;
        var failedSubscriptionNames = new List<string>();
        int archivedCount = 0;
        int matchFailedCount = 0;
        int noMetadataCount = 0;
        int unavailableFromMatchFail = 0;
        int nullProjectOnSuccess = 0;

        foreach (var subscription in legacySubscriptions)
        {
            // Checked before each subscription, so a cancellation partway through the list leaves
            // the earlier writes and records in place; the next run skips those through
            // IsMigrated.
            cancellationToken.ThrowIfCancellationRequested();

            _logger.Log(LogType.Debug, "MigrateSubscriptionsAsync: processing subscription {SubscriptionId} ({DisplayName})",
                subscription.FolderId.UniqueId.Value, subscription.DisplaySubscriptionName);

            var matchResult = matcher.Match(subscription);

            if (!matchResult.IsSuccess)
            {
                _logger.Log(LogType.Warning, "Migration match failed for subscription {SubscriptionId}: {Reason}",
                    subscription.FolderId.UniqueId.Value, matchResult.FailureReason ?? "Unknown");

                // A failed match that still carries both a project ID and a hub ID gets a
                // placeholder entry through WriteUnavailable; without either ID nothing is
                // written.
                if (matchResult.Metadata != null &&
                    !string.IsNullOrEmpty(matchResult.Metadata.ProjectId) &&
                    !string.IsNullOrEmpty(matchResult.Metadata.HubId))
                {
                    var projectId = matchResult.Metadata.ProjectId;
                    // Keyed by the metadata project ID, so a rerun does not write the placeholder
                    // again but still counts it as unavailable.
                    if (!_legacyMigrationRepository.IsMigrated(projectId))
                    {
                        try
                        {
                            // Only StorageException is caught around this write-then-insert pair;
                            // any other exception leaves the loop and reaches TryMigrateAsync,
                            // which sets Pending.
                            _subscriptionWriter.WriteUnavailable(matchResult);

                            var unavailableModel = new LegacyMigrationDbModel(
                                null,
                                projectId,
                                subscription.FolderId.UniqueId.Value,
                                driveType,
                                DateTime.UtcNow.ToFileTimeUtc(),
                                MigrationStatus.Completed);
                            _legacyMigrationRepository.Insert(unavailableModel);
                            _logger.Log(LogType.Info, "MigrateSubscriptionsAsync: wrote unavailable project {ProjectId} from subscription {SubscriptionId}", projectId, subscription.FolderId.UniqueId.Value);
                            unavailableFromMatchFail++;
                        }
                        catch (Common.Contracts.Storage.StorageException storageEx)
                        {
                            _logger.Log(LogType.Error, null, null, storageEx, "Failed to write unavailable project {ProjectId} from subscription {SubscriptionId}", projectId, subscription.FolderId.UniqueId.Value);
                            // No record is kept, so this subscription counts as match failed and
                            // pushes the final status to Failed.
                            matchFailedCount++;
                        }
                    }
                    else
                    {
                        unavailableFromMatchFail++;
                    }
                }
                else
                {
                    // Subscriptions without usable metadata are reported as failed, and this
                    // category also makes the final status Failed.
                    noMetadataCount++;
                }

                failedSubscriptionNames.Add(subscription.DisplaySubscriptionName);
                continue;
            }

            var project = matchResult.Project;
            // IsSuccess does not guarantee a project here, so this case gets its own counter and
            // also makes the final status Failed.
            if (project == null)
            {
                _logger.Log(LogType.Warning, "MigrateSubscriptionsAsync: match succeeded but project is null for subscription {SubscriptionId} — skipping", subscription.FolderId.UniqueId.Value);
                failedSubscriptionNames.Add(subscription.DisplaySubscriptionName);
                nullProjectOnSuccess++;
                continue;
            }

            var projectId_ = project.Id.Value;

            // Makes resuming idempotent: a project that already has a record is counted as
            // migrated without calling the writer again.
            if (_legacyMigrationRepository.IsMigrated(projectId_))
            {
                _logger.Log(LogType.Info, "Subscription {SubscriptionId} already migrated to {ProjectId}, skipping",
                    subscription.FolderId.UniqueId.Value, projectId_);
                migratedCount++;
                continue;
            }

            try
            {
                // The write comes before the insert, so a failed insert leaves a written
                // subscription with no record, and the next run writes it again.
                _subscriptionWriter.Write(matchResult);

                var migrationModel = new LegacyMigrationDbModel(
                    null,
                    projectId_,
                    subscription.FolderId.UniqueId.Value,
                    driveType,
                    DateTime.UtcNow.ToFileTimeUtc(),
                    MigrationStatus.Completed);

                _legacyMigrationRepository.Insert(migrationModel);
                _logger.Log(LogType.Debug, "MigrateSubscriptionsAsync: migration record inserted cwProjectId={CwProjectId} forgeDmId={ForgeDmId}", projectId_, subscription.FolderId.UniqueId.Value);

                // Archived projects are still written and recorded as Completed, but they are
                // listed as failed for reporting; they do not count against the final status.
                if (project.Archived)
                {
                    _logger.Log(LogType.Warning, "MigrateSubscriptionsAsync: subscription {SubscriptionId} ({DisplayName}) maps to archived project {ProjectId} — added to failed list", subscription.FolderId.UniqueId.Value, subscription.DisplaySubscriptionName, projectId_);
                    failedSubscriptionNames.Add(subscription.DisplaySubscriptionName);
                    archivedCount++;
                }
                else
                {
                    migratedCount++;
                }
            }
            catch (Exception ex) when (!ex.IsKnownProgrammingException())
            {
                _logger.Log(LogType.Error, null, null, ex, "Failed to write migrated subscription {SubscriptionId}", subscription.FolderId.UniqueId.Value);
                failedSubscriptionNames.Add(subscription.DisplaySubscriptionName);
                matchFailedCount++;
            }
        }

        // Equals the legacy subscription count, including those already migrated in earlier runs.
        var totalConsidered = legacySubscriptions.Count;
        _logger.Log(LogType.Info, "CW migration completed for {DriveType}: {Migrated} migrated, {Failed} failed",
            driveType, migratedCount, failedSubscriptionNames.Count);

        if (failedSubscriptionNames.Count > 0)
        {
            _logger.Log(LogType.Debug, "MigrateSubscriptionsAsync: failed projects for {DriveType}: {Names}", driveType, string.Join("; ", failedSubscriptionNames));
        }

        // Archived and unavailable entries are subtracted, so only no-metadata, match-failed and
        // null-project entries make the status Failed. For example, 4 failed names made of 1
        // archived, 2 unavailable and 1 no-metadata give 4−1−2=1, which is Failed.
        var finalStatus = failedSubscriptionNames.Count - archivedCount - unavailableFromMatchFail == 0
            ? MigrationStatus.Completed
            : MigrationStatus.Failed;

        // Failed is neither Pending nor Unknown, so IsMigrationRequired returns false from then on
        // and there is no automatic retry; Completed behaves the same way.
        SetMigrationStatus(driveType, finalStatus);
        _reporter.NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs.Terminal(driveType, finalStatus, migratedCount, totalConsidered, failedSubscriptionNames,
            noMetadataCount, archivedCount, unavailableFromMatchFail, matchFailedCount, nullProjectOnSuccess));
    }

    /// <summary>
    /// Decision order: flag off gives false; Pending gives true; Unknown with version-based config
    /// depends on the version check or, failing that, on HasAnyDriveMigrationStarted; any other
    /// case is true only for Unknown.
    /// </summary>
    private bool IsMigrationRequired(string driveType)
    {
        var status = _configuration.GetMigrationStatusByDrive(driveType);

        if (!CanMigrate())
        {
            _logger.Log(LogType.Debug, "IsMigrationRequired: CanMigrate=false (feature flag disabled) for driveType={DriveType} — skipping", driveType);
            return false;
        }

        // Always resume a migration that was cancelled or interrupted mid-run.
        if (status == MigrationStatus.Pending)
        {
            _logger.Log(LogType.Debug, "IsMigrationRequired: status=Pending for driveType={DriveType} — resuming interrupted migration", driveType);
            return true;
        }

        // Example: stored status Unknown, version-based on, last used version not smaller than the
        // target. The result is then whatever HasAnyDriveMigrationStarted returns.
        if (status == MigrationStatus.Unknown && _configuration.IsVersionBasedMigration)
        {
            var versionCheckPassed = _versionChecker.IsLastUsedVersionSmaller(_configuration.TargetVersion);
            _logger.Log(LogType.Debug, "IsMigrationRequired: status=Unknown version-based check for driveType={DriveType} — versionCheckPassed={Result}",
                driveType, versionCheckPassed);
            if (versionCheckPassed)
            {
                return true;
            }

            var siblingStarted = _configuration.HasAnyDriveMigrationStarted();
            _logger.Log(LogType.Debug, "IsMigrationRequired: version check failed for driveType={DriveType} — siblingStarted={SiblingStarted}", driveType, siblingStarted);
            return siblingStarted;
        }

        // Reached when status is not Pending and the version-based path was not taken, so
        // Completed, Failed and NotRequired all give false.
        var required = status == MigrationStatus.Unknown;
        _logger.Log(LogType.Debug, "IsMigrationRequired: status={Status} for driveType={DriveType} — required={Required}", status, driveType, required);
        return required;
    }

    /// <summary>
    /// Called whenever IsMigrationRequired said no. Only an Unknown status with the flag on becomes
    /// NotRequired, and since IsMigrationRequired never accepts NotRequired, later calls for that
    /// drive return early.
    /// </summary>
    private void MarkNotRequiredIfMigrationIsSkipped(string driveType)
    {
        var status = _configuration.GetMigrationStatusByDrive(driveType);

        if (status == MigrationStatus.Unknown && CanMigrate())
        {
            _logger.Log(LogType.Debug, "MarkNotRequiredIfMigrationIsSkipped: transitioning driveType={DriveType} from Unknown to NotRequired (version check skipped)", driveType);
            SetMigrationStatus(driveType, MigrationStatus.NotRequired);
            _reporter.NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs.StatusOnly(driveType, MigrationStatus.NotRequired));
        }
        else
        {
            _logger.Log(LogType.Debug, "MarkNotRequiredIfMigrationIsSkipped: driveType={DriveType} status={Status} — no transition needed", driveType, status);
        }
    }

    /// <summary>
    /// Returns null for any unmapped drive type, which SetMigrationStatus treats as a signal to log
    /// and skip.
    /// </summary>
    private static string? GetMigrationStatusKeyFromDriveType(string driveType)
    {
        return DriveTypeToSettingsKey.TryGetValue(driveType, out var key) ? key : null;
    }

    /// <summary>
    /// Polls <paramref name="condition"/> with exponential back-off (500 ms → 1 s → 2 s → 4 s, capped at 5 s)
    /// until the condition is true or the token is cancelled.
    /// </summary>
    private static async Task WaitWithBackoffAsync(Func<bool> condition, CancellationToken cancellationToken)
    {
        int delayMs = 500;
        // The condition is evaluated before the first delay, so a condition that is already true
        // returns at once; the total wait has no upper bound.
        while (!condition())
        {
            cancellationToken.ThrowIfCancellationRequested();
            await Task.Delay(delayMs, cancellationToken).ConfigureAwait(false);
            // Doubling stops at 5,000 ms, so delayMs never exceeds 10,000 before the cap applies
            // and cannot overflow.
            delayMs = Math.Min(delayMs * 2, 5_000);
        }
    }

    /// <summary>
    /// Polls IsAuthenticated through WaitWithBackoffAsync, so cancellation surfaces as an
    /// OperationCanceledException from Task.Delay or ThrowIfCancellationRequested.
    /// </summary>
    private async Task WaitForAuthenticationAsync(CancellationToken cancellationToken)
    {
        _logger.Log(LogType.Debug, "WaitForAuthenticationAsync: waiting for user authentication before migration");
        await WaitWithBackoffAsync(() => _authenticator.IsAuthenticated(), cancellationToken)
            .ConfigureAwait(false);
        _logger.Log(LogType.Debug, "WaitForAuthenticationAsync: authentication restored, proceeding with migration");
    }

    private async Task WaitForConnectivityAsync(CancellationToken cancellationToken)
    {
        _logger.Log(LogType.Debug, "WaitForConnectivityAsync: waiting for network connectivity before migration");
        await WaitWithBackoffAsync(IsOnline, cancellationToken).ConfigureAwait(false);
        _logger.Log(LogType.Debug, "WaitForConnectivityAsync: connectivity restored, proceeding with migration");
    }

    /// <summary>
    /// Both signals must agree: the connectivity manager has to report Online, and the operating
    /// system must report at least one available network interface.
    /// </summary>
    private bool IsOnline()
    {
        // Check the extension's own connectivity signal first
        if (_connectivityManager.QueryConnectivity() != ConnectivityState.Online)
            return false;

        // Also verify actual network availability
        return NetworkInterface.GetIsNetworkAvailable();
    }

    /// <summary>
    /// Returns display names of subscriptions that have no completed migration record in the database.
    /// </summary>
    private IReadOnlyList<string> GetUnmigratedProjectNames(IReadOnlyList<ISubscription> legacySubscriptions)
    {
        var unmigrated = new List<string>();
        foreach (var sub in legacySubscriptions)
        {
            try
            {
                // Looked up by folder ID, so a record counts only if it was inserted for this
                // subscription and has Completed status; a storage failure adds the name to the
                // list instead of aborting the report.
                var existing = _legacyMigrationRepository.FindByForgeDmId(sub.FolderId.UniqueId.Value);
                if (existing == null || existing.MigrationStatus != MigrationStatus.Completed)
                    unmigrated.Add(sub.DisplaySubscriptionName);
            }
            catch (Common.Contracts.Storage.StorageException ex)
            {
                _logger.Log(LogType.Warning, null, null, ex, "Failed to check migration status for {SubscriptionId} — treating as unmigrated", sub.FolderId.UniqueId.Value);
                unmigrated.Add(sub.DisplaySubscriptionName);
            }
        }
        return unmigrated;
    }

    public void Dispose()
    {
        // Disposes the semaphore without waiting for a run in progress; a later WaitAsync or
        // Release on it will throw ObjectDisposedException.
        _migrationLock.Dispose();
    }
}

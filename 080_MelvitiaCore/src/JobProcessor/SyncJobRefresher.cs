/*
 * Turns each subscription's sync-store diff into remote jobs and hands them to the job processor
 * in one batch per drive type. RefreshJobsAsync holds a job setter for the whole pass and calls
 * GetJobsAsync per subscription. GetJobsAsync computes and publishes the changes, writes
 * shared-state changes into the sync store, triggers a remote sync when local changes are pending,
 * and builds jobs for remote changes and for conflicts. CreateRemoteJobsAsync orders the remote
 * records, gathers file reference graphs and lets a leveler compute a dependency order, and
 * CreateQueuedRemoteOperationJobs builds at most one job per record through the per-kind
 * InitializeJob methods. Completion callbacks run by the jobs write results back to the store,
 * send synced events and record new remote ids in _localToRemoteIds, which the conversion helpers
 * read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Algorithms.Graphs;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;

using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.ConflictManagement.ConflictResolutions;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobCommands;
using Melvitia.Core.SyncScheduler;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

using MediatR;

using SyncEngine;
using SyncEngine.Model;
using static SyncEngine.SyncOperations;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Apart from _localToRemoteIds, every field is a collaborator assigned once in the
    /// constructor, so the only state carried between calls is that id map.
    /// </summary>
    internal sealed class SyncJobRefresher : IJobRefresher
    {
        private readonly IMediator _mediator;
        private readonly ISyncManagerSettings _settings;
        private readonly IJobProcessor _jobProcessor;
        private readonly IFileSystem _fileSystem;
        private readonly IFileSystemItemSyncedEventManager _fileSystemItemSyncedEventManager;
        private readonly ISyncOperationLevelerFactory _syncOperationLevelerFactory;
        private readonly IInventorProjectResolver _inventorProjectResolver;
        private readonly ILocalReferenceGatherer _referenceGatherer;
        private readonly ISyncSchedulerActivityTracker _syncSchedulerActivityTracker;
        /// <summary>
        /// Written by the create completions and read by ConvertLocalToRemoteId and
        /// LookupRemoteUniqueId, which jobs and sync store calls receive as delegates. It is
        /// emptied at the end of every CreateQueuedRemoteOperationJobs call.
        /// </summary>
        private readonly ConcurrentDictionary<SyncObjectId, FileSystemId> _localToRemoteIds;
        private readonly ISyncOperations _syncOperations;
        private readonly IRemoteFileSystemCommonFactory _rfsCommonFactory;
        private readonly IFileReferenceMetaDataExtractor _fileReferenceMetaDataExtractor;
        private readonly IJobFactory _jobFactory;
        private readonly ILogger _logger;

        /// <summary>
        /// Holds a FolderPath which indicates the root folder for local file system
        /// </summary>
        private readonly FolderPath _rootFolderPath;

        public SyncJobRefresher(IMediator mediator,
            ISyncManagerSettings settings,
            IJobProcessor jobProcessor,
            IFileSystem fileSystem,
            IFileSystemItemSyncedEventManager fileSystemItemSyncedEventManager,
            ISyncOperationLevelerFactory syncOperationLevelerFactory,
            ILocalReferenceGatherer referenceGatherer,
            ISyncSchedulerActivityTracker syncSchedulerActivityTracker,
            IInventorProjectResolverFactory inventorProjectResolverFactory,
            ILogger logger,
            ISyncOperations syncOperations,
            IRemoteFileSystemCommonFactory rfsCommonFactory,
            IFileReferenceMetaDataExtractor fileReferenceMetaDataExtractor,
            IJobFactory jobFactory)
        {
            _mediator = mediator;
            _settings = settings;
            _jobProcessor = jobProcessor;
            _fileSystem = fileSystem;
            _fileSystemItemSyncedEventManager = fileSystemItemSyncedEventManager;
            _syncOperationLevelerFactory = syncOperationLevelerFactory;
            _referenceGatherer = referenceGatherer;
            _syncSchedulerActivityTracker = syncSchedulerActivityTracker;
            _syncOperations = syncOperations;
            _rfsCommonFactory = rfsCommonFactory;
            _fileReferenceMetaDataExtractor = fileReferenceMetaDataExtractor;
            _jobFactory = jobFactory;
            _localToRemoteIds = new ConcurrentDictionary<SyncObjectId, FileSystemId>();
            // The resolver is created once with the Remote type and reused on every pass;
            // CreateRemoteJobsAsync asks it for the project file that reference gathering then
            // uses.
            _inventorProjectResolver = inventorProjectResolverFactory.Create(InventorProjectResolverType.Remote);
            // Every message from this class goes through a context logger tagged with the class
            // name.
            _logger = logger.CreateContextLogger(new List<string>
            {
                nameof(SyncJobRefresher)
            });
            // Cached once from the settings; GetJobPath and the subscription root computations
            // combine it with the subscription's relative path.
            _rootFolderPath = _settings.RootFolderPath;
        }

        /// <summary>
        /// Collects the jobs of every subscription and replaces the Sync job family for this drive
        /// type with them. It returns the jobs that were set, or an empty list when the manager is
        /// paused, in which case the setter is disposed without SetJobs being called.
        /// </summary>
        public async Task<ICollection<IJob>> RefreshJobsAsync(
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
            string driveType,
            CancellationToken cancellationToken)
        {
            // The setter is acquired before any diff is computed and disposed when the using block
            // ends, so the whole collect-and-set pass runs while it is held, including on the
            // paused and exception paths.
            IJobSetter jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
            using (jobSetter)
            {
                var locallyCreatedJobs = new List<IJob>();

                var subscriptions = syncManagerServicesForJobRefresher.GetSubscriptions();
                foreach (var subscriptionKvp in subscriptions)
                {
                    // Cancellation is only checked here between subscriptions; once GetJobsAsync
                    // has started, that subscription runs to its end unless the token is observed
                    // deeper down.
                    cancellationToken.ThrowIfCancellationRequested();

                    var subscriptionJobs = await GetJobsAsync(subscriptionKvp.Key, subscriptionKvp.Value,
                            syncManagerServicesForJobRefresher, cancellationToken)
                        .ConfigureAwait(false);
                    locallyCreatedJobs.AddRange(subscriptionJobs);
                }

                // Pause is checked again after all subscriptions are processed. Jobs already built
                // are discarded, but shared-state updates and remote-sync triggers done inside
                // GetJobsAsync are not undone.
                if (syncManagerServicesForJobRefresher.Paused)
                {
                    _logger.Log(LogType.Info, $"Skipping setting jobs in {nameof(RefreshJobsAsync)} becuase the " +
                                              "SyncManager is Paused.");

                    return new List<IJob>();
                }

                // The combined list from all subscriptions is set in one call for the Sync family
                // of this drive type; when nothing changed an empty list is still passed.
                jobSetter.SetJobs(locallyCreatedJobs, new DriveJobFamily(JobFamily.Sync, driveType));
                return locallyCreatedJobs;
            }
        }

        /// <summary>
        /// Builds the jobs for one subscription in a fixed order: compute the diff, publish it,
        /// update shared state, trigger remote sync, build remote jobs, then append conflict jobs.
        /// Any exception that is not a known programming exception is logged and the jobs gathered
        /// so far are returned: none if it fails before remote job creation, the remote jobs if it
        /// fails while handling conflicts.
        /// </summary>
        private async Task<ICollection<IJob>> GetJobsAsync(
            IFolderRelativePath path,
            ISubscriptionInfo subscriptionInfo,
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
            CancellationToken ct)
        {
            var jobs = new List<IJob>();

            // The performance log is tagged with the subscription path and covers both diff
            // computation and job creation.
            using (var perfLogger = _logger.CreatePerformanceLog(LogType.Info, Tags.Telemetry,
                       ActivityKind.Internal,
                       new[] { new KeyValuePair<string, string>("subscription.path", path.Value) },
                       "ProcessLocalChangesForSubscription"))
            {
                try
                {
                    var syncStoreAccess = subscriptionInfo.SyncStoreAccess;
                    // The diff is computed once per pass and split into changes to shared state,
                    // to local, to remote and conflicts, together with the commit hash the
                    // shared-state update is stored with.
                    ISyncTreesResponse changes = syncStoreAccess.CalculateChanges();
                    IReadOnlyCollection<DiffConflict> diffRecordConflicts = changes.Conflicts;

                    // Published before the pause check, so subscribers see the computed diff even
                    // when no jobs follow. The event carries the root folder from settings, not
                    // the subscription path.
                    await _mediator
                        .Publish(new SyncChangesCalculated(_settings.RootFolderPath, changes))
                        .ConfigureAwait(false);

                    // Pausing here skips the shared-state update, the remote-sync trigger and all
                    // job creation for this subscription.
                    if (syncManagerServicesForJobRefresher.Paused)
                    {
                        _logger.Log(LogType.Info, $"Skipping job creation after diffs were computed in " +
                                                  $"{nameof(GetJobsAsync)} " +
                                                  "because the SyncManager is Paused.");

                        return new List<IJob>();
                    }

                    // Shared state is updated before any remote job is built for this
                    // subscription.
                    if (changes.ChangesToShared.Any())
                    {
                        try
                        {
                            await ApplyChangesToSharedAsync(
                                    changes.ChangesToShared, subscriptionInfo, changes.SharedStateCommitHash)
                                .ConfigureAwait(false);
                        }
                        catch (InvalidDataException)
                        {
                            // File is not recognized as an Inventor file.  Do not add it to the project config 
                            //  and can continue syncing
                        }
                    }

                    if (changes.ChangesToLocal.Any())
                    {
                        // Local changes are not applied in this method; the subscription path is
                        // only handed to TriggerRemoteSync.
                        syncManagerServicesForJobRefresher.TriggerRemoteSync(path);
                    }

                    var jobsForSubscription = await CreateRemoteJobsAsync(
                            changes.ChangesToRemote,
                            subscriptionInfo,
                            syncManagerServicesForJobRefresher,
                            ct)
                        .ConfigureAwait(false);
                    // Copied into a list because the conflict jobs below are appended to it.
                    jobs = jobsForSubscription.ToList();
                    if (jobs.Any())
                    {
                        // Each job is written with its string form, one per line, under a single
                        // log entry with the job count.
                        _logger.Log(LogType.Info,
                            new[] { new KeyValuePair<string, string>("Jobs", string.Join(Environment.NewLine, jobs)) },
                            "{JobCount} remote jobs created", jobs.Count);
                    }

                    if (diffRecordConflicts.Any())
                    {
                        // The names logged come from the local side of each conflict.
                        IEnumerable<string> namesOfConflicts =
                            diffRecordConflicts.Select(drp => drp.Local.Object.SyncObject.Name);
                        _logger.Log(LogType.Info,
                            "Conflicts detected between local and remote tree for the following item(s): {conflictNames}",
                            string.Join(", ", namesOfConflicts));
                    }

                    // Each conflict gets a job built from its local record, without dependencies,
                    // which is then put into error state with the conflict description and
                    // diagnostics. Conflicts whose local record maps to no job, such as a folder
                    // modify, are logged as errors and skipped.
                    foreach (var conflict in diffRecordConflicts)
                    {
                        IJob conflictJob =
                            CreateJobForDiffRecord(conflict.Local, subscriptionInfo, syncManagerServicesForJobRefresher,
                                ct);
                        if (conflictJob == null)
                        {
                            _logger.Log(LogType.Error, "Could not create job from conflict for item {conflictName}",
                                conflict.Local.Object.SyncObject.Name);
                            continue;
                        }

                        // The resolution is computed now from the subscription's conflict resolver
                        // and travels with the ResolveConflictCommand.
                        ConflictResolution conflictResolution = subscriptionInfo.ConflictResolver.GetResolutions(conflict);
                        JobFailureDetails jobFailure = JobFailureDetails.CreateConflictError(
                            conflictJob.UniqueId, conflictJob.ValueId, conflict.GetConflictDescription(),
                            conflict.GetSupportDiagnostics());
                        conflictJob.Error(jobFailure);
                        conflictJob.AddOrUpdateCommands(new List<IJobCommand>
                        {
                            new ResolveConflictCommand(conflictJob, conflictResolution),
                            new SupportDiagnosticsJobCommand(conflictJob)
                        });
                        jobs.Add(conflictJob);
                    }
                }
                catch (Exception ex) when (!Melvitia.Common.Utilities.Exceptions.ExceptionUtils.IsKnownProgrammingException(ex))
                {
                    _logger.Log(LogType.Error, null, null, ex,
                        "CreateJobsForSubscription encountered an error - aborting this sync...");
                }
            }

            return jobs;
        }

        /// <summary>
        /// Builds an absolute path from root, subscription and repository path. For example root
        /// C:\Sync, subscription ProjA and path parts\a.dat give C:\Sync\ProjA\parts\a.dat.
        /// Path.Combine drops earlier segments if a later one is rooted.
        /// </summary>
        private string GetJobPath(ISyncStoreAccess syncStoreAccess, RelativePath repositoryPath)
        {
            return Path.Combine(_rootFolderPath, syncStoreAccess.SubscriptionPath.Value, repositoryPath);
        }

        /// <summary>
        /// Packs two delegates and runs neither of them here: one undoes the local change directly
        /// through PerformUndoAsync, the other registers the record with a batch undo handler
        /// together with the subscription's manipulator.
        /// </summary>
        internal static JobUndoConfiguration CreateUndoJobConfiguration(
            DiffRecord record,
            ISubscriptionInfo subscriptionInfo)
        {
            return new JobUndoConfiguration(() => PerformUndoAsync(record, subscriptionInfo),
                undoBatchHandler => undoBatchHandler.AddUndoInfo(record, subscriptionInfo.SyncManipulator));
        }

        /// <summary>
        /// The completion status is reduced to its Success flag.
        /// </summary>
        private static async Task<bool> PerformUndoAsync(DiffRecord record, ISubscriptionInfo subscriptionInfo)
        {
            SyncManipulationCompletionStatus r = await subscriptionInfo.SyncManipulator.UndoLocalChangeAsync(record)
                .ConfigureAwait(false);
            return r.Success;
        }

        /// <summary>
        /// Resolves the remote id of the record's parent folder. When the object's parent is not
        /// the subscription folder itself, the parent SyncFolder goes through
        /// ConvertLocalToRemoteId, which prefers an id stored by a folder create completion.
        /// Otherwise the subscription folder id is used. Jobs receive this as a delegate and call
        /// it when they need it, so a parent created by an earlier job can already be mapped. The
        /// chosen id is checked with ThrowIfInvalidMetaData, using relatedPath as context.
        /// </summary>
        private IFileSystemId GetParentId(DiffRecord diffOp, ISyncStoreAccess syncStoreAccess, string relatedPath)
        {
            SyncFolder parent = diffOp.Object.ParentSyncFolder;
            // The parent is checked before use; the parent id comes from this folder in the first
            // branch below.
            ExceptionUtils.GetNonNullOrThrow(parent, nameof(parent), nameof(GetParentId));
            IFileSystemId retVal;
            if (diffOp.Object.SyncObject.ParentId != syncStoreAccess.SubscriptionFolderId.UniqueId)
            {
                FileSystemId parentId = ConvertLocalToRemoteId(parent);
                retVal = parentId;
            }
            else
            {
                retVal = syncStoreAccess.SubscriptionFolderId;
            }

            return retVal.ThrowIfInvalidMetaData(relatedPath);
        }

        /// <summary>
        /// Returns the remote id recorded for this object by a create completion, and otherwise
        /// builds one from the object itself.
        /// </summary>
        internal FileSystemId ConvertLocalToRemoteId(SyncObject syncObject)
        {
            if (_localToRemoteIds.TryGetValue(syncObject.Id, out FileSystemId remoteFileSystemId))
            {
                return remoteFileSystemId;
            }

            return syncObject.ToFileSystemId();
        }

        /// <summary>
        /// Looks up by UniqueId. On a miss the input id is returned after ThrowIfInvalidMetaData,
        /// so an unmapped id with bad metadata throws.
        /// </summary>
        internal IFileSystemId ConvertLocalToRemoteId(IFileSystemId id)
        {
            if (_localToRemoteIds.TryGetValue(id.UniqueId, out FileSystemId remoteFileSystemId))
            {
                return remoteFileSystemId;
            }

            return id.ThrowIfInvalidMetaData(nameof(ConvertLocalToRemoteId));
        }

        /// <summary>
        /// Used by the sync store apply calls. It returns the remote unique id when the object was
        /// created remotely through this class, and otherwise the same id that was passed in.
        /// </summary>
        internal SyncObjectId LookupRemoteUniqueId(SyncObjectId objectId)
        {
            if (_localToRemoteIds.TryGetValue(objectId, out FileSystemId remoteFileSystemId))
            {
                return remoteFileSystemId.UniqueId;
            }

            return objectId;
        }

        /// <summary>
        /// Orders the remote-bound records and builds their jobs. The count is published first,
        /// even when it is zero, and an empty input returns an empty array without touching the
        /// leveler.
        /// </summary>
        internal async Task<IEnumerable<IJob>> CreateRemoteJobsAsync(
            IReadOnlyCollection<DiffRecord> changes,
            ISubscriptionInfo subscriptionInfo,
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
            CancellationToken ct)
        {
            await _mediator.Publish(new BeforeApplyChangesToRemote(changes.Count))
                .ConfigureAwait(false);

            if (!changes.Any())
            {
                return Array.Empty<IJob>();
            }

            ISyncOperations syncOperations = _syncOperations;

            var diffRecordsAsList = new List<DiffRecord>();
            // Records are sorted by path string with the default comparer before
            // FixOverlappingRecords, which returns the OrderedRecords used from here on and the
            // ResolvedCycles that CreateQueuedRemoteOperationJobs handles first.
            diffRecordsAsList.AddRange(changes.OrderBy(r => r.Path.Value));
            OverlappingRecordsResult result = syncOperations.FixOverlappingRecords(diffRecordsAsList);

            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;

            // Only non-delete file records have their references gathered, and Distinct keeps one
            // entry per absolute path, so the references.Add call below cannot hit a duplicate
            // key.
            FilePath[] allFilterPaths = result.OrderedRecords
                .Where(c => c is not DiffRecord.Delete)
                .Where(c => c.IsFileOperation)
                .Select(c => new FilePath(GetJobPath(syncStoreAccess, c.Path)))
                .Distinct()
                .ToArray();
            var subscriptionPath = new FolderPath(Path.Combine(_rootFolderPath, syncStoreAccess.SubscriptionPath.Value));

            // The leveler starts from the ordered records, learns file relationships from each
            // reference graph, and then returns the execution order, the dependency graph and the
            // circular edges it removed.
            ISyncOperationLeveler leveler = _syncOperationLevelerFactory.Create(
                subscriptionPath, result.OrderedRecords);
            var references = new Dictionary<FilePath, ILocalReferenceGraph>();
            // The project file is resolved once for the whole batch; Item2 of the result is passed
            // to every reference gathering call.
            FilePath project =
                _inventorProjectResolver.GetInventorProjectFile(allFilterPaths, IntPtr.Zero).Item2;
            foreach (var filePath in allFilterPaths)
            {
                ILocalReferenceGraph referenceGraph =
                    _referenceGatherer.GetReferencesWithoutDuplication(filePath, false, project, ct);
                references.Add(filePath, referenceGraph);
                // The reference graph is also kept by path in references because create and update
                // jobs later read it there to build their reference lists.
                leveler.AddFileRelationships(referenceGraph);
            }

            (IEnumerable<DiffRecord> diffOperations, IReadOnlyGraph<DiffRecord> diffRecordGraph,
                    HashSet<Edge<DiffRecord>> removedCirculars) =
                leveler.ComputeOrderedOperations();

            // The subscription's staleness is read once here and applied to every job the call
            // creates.
            return CreateQueuedRemoteOperationJobs(
                diffOperations, diffRecordGraph, subscriptionInfo, references, removedCirculars,
                subscriptionInfo.IsStale, syncManagerServicesForJobRefresher, result);
        }

        /// <summary>
        /// Writes every shared-state change to the store in a single UpdateSharedState call.
        /// Non-delete records (create, modify, move) add their current SyncObject, and deletes
        /// contribute only an id. For example {create file a, delete file b, create folder f} gives
        /// filesToAdd [a], filesToRemove [b.Id], foldersToAdd [f] and foldersToRemove empty. The
        /// work is synchronous; the method only awaits a completed task.
        /// </summary>
        internal async Task ApplyChangesToSharedAsync(IReadOnlyCollection<DiffRecord> changesToShared, ISubscriptionInfo subscriptionInfo, string sharedStateCommitHash)
        {
            // With no changes, UpdateSharedState is not called and the commit hash is not
            // recorded.
            if (!changesToShared.Any())
            {
                return;
            }

            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;

            using (_logger.CreatePerformanceLog(LogType.Info, null, null,
                       "Attempting to apply {number} changes locally: Updating sync store shared state",
                       changesToShared.Count))
            {
                DiffRecord[] createAndModifyOperations =
                    changesToShared.Where(x => x.IsFileOperation).ToArray();
                // OfType drops any object whose type does not match the file or folder split.
                List<SyncFile> filesToAdd = createAndModifyOperations.Where(x => x is not DiffRecord.Delete)
                    .Select(x => x.Object.SyncObject)
                    .OfType<SyncFile>()
                    .ToList();
                var filesToRemove = createAndModifyOperations.Where(x => x is DiffRecord.Delete)
                    .Select(x => x.Object.SyncObject.Id)
                    .ToList();

                DiffRecord[] folderCreateAndModifyOperations =
                    changesToShared.Where(x => !x.IsFileOperation).ToArray();
                List<SyncFolder> foldersToAdd = folderCreateAndModifyOperations.Where(x => x is not
                        DiffRecord.Delete)
                    .Select(x => x.Object.SyncObject)
                    .OfType<SyncFolder>()
                    .ToList();
                var foldersToRemove = folderCreateAndModifyOperations.Where(x => x is DiffRecord.Delete)
                    .Select(x => x.Object.SyncObject.Id)
                    .ToList();

                syncStoreAccess.UpdateSharedState(filesToAdd, filesToRemove, foldersToAdd, foldersToRemove,
                    sharedStateCommitHash, nameof(ApplyChangesToSharedAsync));
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Builds a single job outside the leveled batch, as used for conflicts. It gathers a
        /// reference graph for the one path with no project file and passes no circular parents, no
        /// dependencies and no refresh flag. The graph is needed because file create and modify
        /// jobs read their references from the collection by path.
        /// </summary>
        private IJob CreateJobForDiffRecord(
            DiffRecord diffRecord,
            ISubscriptionInfo subscriptionInfo,
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
            CancellationToken ct)
        {
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            var references = new Dictionary<FilePath, ILocalReferenceGraph>();
            var path = new FilePath(GetJobPath(syncStoreAccess, diffRecord.Path));
            ILocalReferenceGraph referenceGraph = _referenceGatherer.GetReferencesWithoutDuplication(path, false, null, ct);
            references.Add(path, referenceGraph);
            return CreateJobForDiffRecord(
                diffRecord, subscriptionInfo,
                references,
                new Dictionary<RelativePath, IFileReferenceMeta>(),
                Array.Empty<IJob>(), false, syncManagerServicesForJobRefresher);
        }

        /// <summary>
        /// Chooses the job by record kind and by file versus folder, and gives every job it returns
        /// an UndoJobCommand and a SupportDiagnosticsJobCommand. The activity tracker is notified
        /// before the switch, so it fires even when the result is null: for a folder modify or an
        /// unknown record kind.
        /// </summary>
        private IJob CreateJobForDiffRecord(
            DiffRecord diffRecord,
            ISubscriptionInfo subscriptionInfo,
            IReadOnlyDictionary<FilePath, ILocalReferenceGraph> referenceCollection,
            IReadOnlyDictionary<RelativePath, IFileReferenceMeta> circularReferenceParents,
            IEnumerable<IJob> dependentJobs,
            bool dependencyRequiresRefresh,
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher)
        {
            _syncSchedulerActivityTracker.OnSyncFolderUpdated(subscriptionInfo.Subscription.DriveType,
                subscriptionInfo.Subscription.FolderId);

            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;

            IJob job;
            switch (diffRecord)
            {
                case DiffRecord.Delete d:
                    job = d.IsFileOperation
                        ? DeleteRemoteFileInitializeJob(d, subscriptionInfo, dependentJobs)
                        : DeleteRemoteFolderInitializeJob(d, subscriptionInfo, dependentJobs);
                    break;
                case DiffRecord.Create c:
                    // The reference collection key is built with GetJobPath just as in
                    // CreateRemoteJobsAsync and the conflict overload, so a missing entry would
                    // throw KeyNotFoundException.
                    job = c.IsFileOperation
                        ? CreateRemoteFileInitializeJob(
                            c, subscriptionInfo, referenceCollection[new FilePath(
                                GetJobPath(syncStoreAccess, diffRecord.Path))], circularReferenceParents, dependentJobs)
                        : CreateRemoteFolderInitializeJob(c, subscriptionInfo, dependentJobs);
                    break;
                case DiffRecord.Modify m:
                    if (m.IsFileOperation)
                    {
                        job = UpdateRemoteFileInitializeJob(m, subscriptionInfo, referenceCollection[
                            new FilePath(GetJobPath(syncStoreAccess, diffRecord.Path))], circularReferenceParents,
                            dependentJobs);
                    }
                    else
                    {
                        return null;
                    }

                    break;
                case DiffRecord.Move m:
                    job = m.IsFileOperation
                        ? MoveRemoteFileInitializeJob(m, subscriptionInfo, dependentJobs,
                            dependencyRequiresRefresh, syncManagerServicesForJobRefresher)
                        : MoveRemoteFolderInitializeJob(m, subscriptionInfo, dependentJobs);
                    break;
                default:
                    return null;
            }

            var diffOptions = new List<IJobCommand>
            {
                new UndoJobCommand(job),
                new SupportDiagnosticsJobCommand(job)
            };
            job.AddOrUpdateCommands(diffOptions);

            return job;
        }

        /// <summary>
        /// Builds jobs in two passes. First every element of each resolved cycle is built in cycle
        /// order, then the leveled records in the leveler's order, skipping cycle members.
        /// Dependencies are resolved through jobMap, so each dependency must already be registered
        /// when its dependent is built.
        /// </summary>
        internal IEnumerable<IJob> CreateQueuedRemoteOperationJobs(
            IEnumerable<DiffRecord> diffOperations,
            IReadOnlyGraph<DiffRecord> diffRecordGraph,
            ISubscriptionInfo subscriptionInfo,
            IReadOnlyDictionary<FilePath, ILocalReferenceGraph> referenceCollection,
            IEnumerable<Edge<DiffRecord>> removedCirculars,
            bool subscriptionIsStale,
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
            OverlappingRecordsResult overlappingRecordsResult)
        {
            var jobs = new List<IJob>();
            var jobMap = new Dictionary<DiffRecord, IJob>();


            // First create the jobs for the cycles
            var cycles = new HashSet<DiffRecord>();
            foreach (List<DiffRecord> cycle in overlappingRecordsResult.ResolvedCycles)
            {
                foreach (DiffRecord cycleElement in cycle)
                {
                    // Cycle elements start with no graph dependencies; the local function adds the
                    // earlier elements of their cycle.
                    CreateAndRegisterJobForDiffRecord(cycleElement, new HashSet<DiffRecord>());
                    cycles.Add(cycleElement);
                }
            }

            foreach (DiffRecord diffOperation in diffOperations)
            {
                if (cycles.Contains(diffOperation))
                {
                    continue;
                }

                IEnumerable<DiffRecord> diffDependencies = diffRecordGraph.GetChildren(diffOperation);
                CreateAndRegisterJobForDiffRecord(diffOperation, diffDependencies);
            }

            // Ids recorded so far are dropped once this subscription's jobs are built; entries
            // added afterwards by completions remain until the next call.
            _localToRemoteIds.Clear();
            return jobs;

            // Builds, blocks and registers the job for one record. Records for which no job is
            // created are left out of jobMap and the result.
            void CreateAndRegisterJobForDiffRecord(DiffRecord diffOperation, IEnumerable<DiffRecord> dependentDiffs)
            {
                // Find the path of the first attempted move (in case this is a move and is overlapping)
                // NOTE: These are handled with case sensitivity (in regards to paths), as we end up 
                //       confusing IO if we do it ignoring case
                Dictionary<RelativePath, IFileReferenceMeta> circularReferenceParents =
                    removedCirculars.Where(x => x.Parent.Path.Equals(diffOperation.Path))
                        .ToDictionary(kp => kp.Child.Path, // This file's reference was removed

                            // Where the reference was removed from
                            kp => kp.Tag as IFileReferenceMeta ??
                                  _rfsCommonFactory.CreateFileReferenceMeta(Array.Empty<KeyValuePair<string, object>>()) );

                // A record whose path matches an element of a resolved cycle depends on every
                // element before it. For cycle [A, B, C], B gains A and C gains A and B; the first
                // element gains nothing.
                foreach (List<DiffRecord> cycle in overlappingRecordsResult.ResolvedCycles)
                {
                    int index = cycle.FindIndex(move => move.Path.Equals(diffOperation.Path));
                    if (index >= 0)
                    {
                        IEnumerable<DiffRecord> cycleDependencies = cycle.Take(index);
                        dependentDiffs = dependentDiffs.Concat(cycleDependencies);
                    }
                }

                // True when any graph parent of this record refers to the same sync object id;
                // only a file move job uses this flag.
                bool dependencyRequiresRefresh =
                    diffRecordGraph.GetParents(diffOperation).Any(x => x.Object.SyncObject.Id == diffOperation.Object.SyncObject.Id);

                // Dependencies on children of removed circular edges are dropped so the broken
                // cycle does not return as a job dependency. Every other dependency must already
                // be in jobMap.
                List<IJob> jobDependencies = dependentDiffs.Where(x => !circularReferenceParents.ContainsKey(x.Path))
                    .Select(x => jobMap[x])
                    .ToList();
                IJob job =
                    CreateJobForDiffRecord(diffOperation, subscriptionInfo, referenceCollection,
                        circularReferenceParents, jobDependencies, dependencyRequiresRefresh,
                        syncManagerServicesForJobRefresher);
                if (job == null)
                {
                    return;
                }

                // A stale subscription blocks every job. Otherwise an update job is blocked when
                // one of its dependencies is a move job for the same file id.
                if (subscriptionIsStale)
                {
                    job.QueueBlocked(BlockStatus.BlockedBecauseSubscriptionIsStale);
                }
                else if ((job is UpdateFileJob updateFileJob) && updateFileJob.Dependencies.OfType<MoveFileJob>()
                             .Any(x => x.FileSystemId.UniqueId == updateFileJob.FileSystemId.UniqueId))
                {
                    job.QueueBlocked(BlockStatus.BlockedBecauseBecausePendingMove);
                }

                jobMap[diffOperation] = job;
                jobs.Add(job);
            }
        }

        /// <summary>
        /// The id and provider metadata come from the deleted object, and the size is passed only
        /// when that object is a SyncFile. On success the pending delete is untracked, the store
        /// records the deletion and RemoteFileDeleted is published.
        /// </summary>
        internal IJob DeleteRemoteFileInitializeJob(
            DiffRecord.Delete deleteOp,
            ISubscriptionInfo subscriptionInfo,
            IEnumerable<IJob> dependentJobs)
        {
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;

            var fileSystemId = new FileSystemId(deleteOp.Object.SyncObject.Id,
                deleteOp.Object.SyncObject.ProviderMetadata);
            var fullPath = new FilePath(GetJobPath(syncStoreAccess, deleteOp.Path));
            long? size = (deleteOp.Object.SyncObject as SyncFile)?.Size;
            Action onSuccess = () =>
            {
                subscriptionInfo.DeleteTracker.UntrackPendingDeleteById(deleteOp.Object.SyncObject.Id);
                syncStoreAccess.ApplyFileDeletedFromLocal(deleteOp.Object.SyncObject.Id);
                _mediator.Publish(new RemoteFileDeleted(fullPath, fileSystemId));
            };

            return _jobFactory.CreateDeleteFileJob(fileSystemId, fullPath, deleteOp.Object.Hash, onSuccess,
                CreateUndoJobConfiguration(deleteOp, subscriptionInfo), dependentJobs, size,
                subscriptionInfo.Subscription, ConvertLocalToRemoteId);
        }

        /// <summary>
        /// Mirrors the file delete, but without a size or id converter, and with the folder
        /// variants of the store update and the event.
        /// </summary>
        internal IJob DeleteRemoteFolderInitializeJob(
            DiffRecord.Delete deleteOp,
            ISubscriptionInfo subscriptionInfo,
            IEnumerable<IJob> dependentJobs)
        {
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;

            var fileSystemId = new FileSystemId(deleteOp.Object.SyncObject.Id,
                deleteOp.Object.SyncObject.ProviderMetadata);
            var fullPath = new FolderPath(GetJobPath(syncStoreAccess, deleteOp.Path));
            Action onSuccess = () =>
            {
                subscriptionInfo.DeleteTracker.UntrackPendingDeleteById(deleteOp.Object.SyncObject.Id);
                syncStoreAccess.ApplyFolderDeletedFromLocal(deleteOp.Object.SyncObject.Id);
                _mediator.Publish(new RemoteFolderDeleted(fullPath, fileSystemId));
            };

            return _jobFactory.CreateDeleteFolderJob(fileSystemId, fullPath, deleteOp.Object.Hash, onSuccess,
                CreateUndoJobConfiguration(deleteOp, subscriptionInfo), dependentJobs,
                subscriptionInfo.Subscription);
        }

        /// <summary>
        /// Builds a file create job whose work is all deferred: the completion, the parent id, the
        /// reference list and the back references are delegates run by the job. A record whose
        /// object is not a SyncFile throws InvalidOperationException right away.
        /// </summary>
        internal IJob CreateRemoteFileInitializeJob(
            DiffRecord.Create createOp,
            ISubscriptionInfo subscriptionInfo,
            ILocalReferenceGraph references,
            IReadOnlyDictionary<RelativePath, IFileReferenceMeta> removedCircularReferenceParents,
            IEnumerable<IJob> dependentJobs)
        {
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            IBackreferenceCache backreferenceCache = subscriptionInfo.BackreferenceCache;
            IPropertyCache propertyCache = subscriptionInfo.PropertyCache;
            var filename = new FileSystemName(createOp.Object.SyncObject.Name);
            var path = new FilePath(GetJobPath(syncStoreAccess, createOp.Path));

            DiffObject diffObject = createOp.Object;
            if (diffObject.SyncObject is not SyncFile syncFile)
            {
                throw new InvalidOperationException($"{nameof(DiffObject)} did not represent a file");
            }

            var jobInfoFunctions = new CreateFileJobInfoFunctions(
                (createFileResponse, uploadedLastWriteTimeUtc) =>
                {
                    // For every circular edge removed with this file as parent, the child's path
                    // gets a back reference to the newly created remote id and the stored
                    // metadata. After that, any back reference held under this file's own path is
                    // removed and the completion is applied.
                    foreach (KeyValuePair<RelativePath, IFileReferenceMeta> circularReferenceParent in
                             removedCircularReferenceParents)
                    {
                        IFileSystemReference reference = _rfsCommonFactory.CreateFileSystemReference(
                            createFileResponse.Id, circularReferenceParent.Value);
                        backreferenceCache.AddBackReference(
                            new FileRelativePath((string)circularReferenceParent.Key), reference);
                    }

                    backreferenceCache.RemoveBackReference(new FileRelativePath((string)createOp.Path));
                    CreateRemoteFileCompletion(createOp, syncStoreAccess, propertyCache, path, createFileResponse,
                        uploadedLastWriteTimeUtc);
                },
                () => GetParentId(createOp, syncStoreAccess, path),
                () => GetReferenceIdsFromGraph(syncStoreAccess, references),
                () => backreferenceCache.GetBackReferences(new FileRelativePath((string)createOp.Path))
            );

            JobUndoConfiguration jobUndoConfig = CreateUndoJobConfiguration(createOp, subscriptionInfo);

            return _jobFactory.CreateCreateFileJob(jobInfoFunctions, filename, path, diffObject.Hash, syncFile,
                jobUndoConfig, dependentJobs, subscriptionInfo);
        }

        /// <summary>
        /// The parent is checked before the job is built; the parent id itself is resolved lazily
        /// through GetParentId.
        /// </summary>
        internal IJob CreateRemoteFolderInitializeJob(
            DiffRecord.Create createOp,
            ISubscriptionInfo subscriptionInfo,
            IEnumerable<IJob> dependentJobs)
        {
            SyncFolder parent = createOp.Object.ParentSyncFolder;
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            ExceptionUtils.GetNonNullOrThrow(parent, nameof(parent), nameof(CreateRemoteFolderInitializeJob));
            var path = new FolderPath(GetJobPath(syncStoreAccess, createOp.Path));

            return _jobFactory.CreateCreateFolderJob(() => GetParentId(createOp, syncStoreAccess, path), path,
                createOp.Object.Hash,
                createFolderResponse =>
                {
                    CreateRemoteFolderCompletion(createOp, syncStoreAccess, path, createFolderResponse);
                }, CreateUndoJobConfiguration(createOp, subscriptionInfo), dependentJobs,
                subscriptionInfo.Subscription, ConvertLocalToRemoteId);
        }

        /// <summary>
        /// Applies a finished folder create: it updates the store, sends the synced event and
        /// records the new remote id in _localToRemoteIds, so jobs for items under the folder
        /// resolve it as their parent. RemoteFolderCreated is published last.
        /// </summary>
        internal void CreateRemoteFolderCompletion(DiffRecord.Create createOp,
            ISyncStoreAccess syncStoreAccess, FolderPath path, IRemoteFolder resultFolder)
        {
            SyncStoreAccess.ApplyResult folderResult = syncStoreAccess.ApplyFolderOperatedOnFromLocal(
                (SyncFolder)createOp.Object.SyncObject, createOp.Object.Hash, resultFolder, LookupRemoteUniqueId);

            _fileSystemItemSyncedEventManager.SendEvent(this, path, resultFolder.Id, folderResult.InSync);

            _localToRemoteIds[createOp.Object.SyncObject.Id] = resultFolder.Id;

            _mediator.Publish(new RemoteFolderCreated(path, resultFolder.Id));
        }

        /// <summary>
        /// Applies a finished file create: it updates the store, stores the remote properties, and
        /// decides whether the file counts as in sync before sending the event. The new id is then
        /// mapped for the conversion helpers and RemoteFileCreated is published.
        /// </summary>
        internal void CreateRemoteFileCompletion(
            DiffRecord.Create createOp,
            ISyncStoreAccess syncStoreAccess,
            IPropertyCache propertyCache,
            FilePath path,
            IRemoteFile resultFile,
            DateTime uploadedLastWriteTimeUtc)
        {
            SyncStoreAccess.ApplyResult fileResult =
                syncStoreAccess.ApplyFileOperatedOnFromLocal(createOp, resultFile, LookupRemoteUniqueId);

            propertyCache.SetFileProperties(
                resultFile.Yield(), m =>
                    m.ToRemoteFileProperties());
            bool inSync = ShouldMarkFileInSync(fileResult.InSync, path, uploadedLastWriteTimeUtc);
            _fileSystemItemSyncedEventManager.SendEvent(this, path, resultFile.Id, inSync);

            _localToRemoteIds[createOp.Object.SyncObject.Id] = resultFile.Id;
            _mediator.Publish(new RemoteFileCreated(path, resultFile.Id));
        }

        /// <summary>
        /// Decides the in-sync flag for a file that has just been uploaded. The store's verdict has
        /// to be true. Then a missing local file counts as in sync, and an existing one only when
        /// its last write time still equals the uploaded one: uploaded at 10:00:00 but now showing
        /// 10:00:05 gives false.
        /// </summary>
        private bool ShouldMarkFileInSync(bool syncStoreSaysInSync, FilePath path, DateTime uploadedLastWriteTimeUtc)
        {
            if (!syncStoreSaysInSync)
            {
                // Obviously if the syncstore for some reason doesn't think it is in sync, it is not
                return false;
            }

            if (!_fileSystem.FileExists(path.GetExtendedPath()))
            {
                // The file must have been moved!
                return true;
            }

            IFileSystemInfo info = _fileSystem.CreateFileInfo(path.GetExtendedPath());

            // The file will be dirty if some process (for instance Inventor) changed the file from when it was created remotely 
            //   until the point where we are creating the file completion (which happens in this function)
            return info.LastWriteTimeUtc == uploadedLastWriteTimeUtc;
        }

        /// <summary>
        /// Builds one remote reference for each edge of the graph whose child is not the root. The
        /// child file must exist, have a path relative to the subscription root within 256
        /// characters, and have a shared id in the store; if any of these fails the edge is logged
        /// as a warning and skipped. A child reached by two edges yields two references.
        /// </summary>
        private IEnumerable<IFileSystemReference> GetReferenceIdsFromGraph(ISyncStoreAccess syncStoreAccess,
            ILocalReferenceGraph references)
        {
            string subscriptionRootPath = Path.Combine(_rootFolderPath, syncStoreAccess.SubscriptionPath.Value);

            var fileSystemReferences = new List<IFileSystemReference>();
            foreach (ILocalFileEdge localFileEdge in references.Edges)
            {
                ILocalFileVertex reference = localFileEdge.Child;
                if (reference == references.Root)
                {
                    continue;
                }

                FilePath refPath = reference.Path;

                if (!_fileSystem.FileExists(refPath.Value))
                {
                    _logger.Log(LogType.Warning, "Referenced file not found. Parent: {parent} Path: {path}",
                        references.Root.Name, refPath.Value);
                    continue;
                }

                // It is important we compute it relative to the subscription root path, not the 
                //  entire root directory, so we have to go through this API
                string relativePath =
                    Autodesk.Common.IO.Directory.TryGetRelativePathFromFullPath(subscriptionRootPath, refPath,
                        maxPathLength: 256);
                if (relativePath == null)
                {
                    _logger.Log(LogType.Warning, "Failed to compute relative path between {subscriptionRootPath} and {refPath}",
                        subscriptionRootPath, refPath);
                    continue;
                }

                var relativeRepoPath = new FileRelativePath(relativePath);
                FileSystemId referenceId = syncStoreAccess.FindSharedFileSystemId(relativeRepoPath);
                if (referenceId == null)
                {
                    _logger.Log(LogType.Warning,
                        "Referenced file not found in sync store: {relativePath}, which might happen in circular references",
                        (string)relativeRepoPath);
                    continue;
                }

                // A shared id with invalid metadata throws, with the referenced path as context,
                // instead of being skipped.
                referenceId.ThrowIfInvalidMetaData(refPath);
                // The reference metadata is extracted from the edge itself, relative to the
                // subscription root.
                IFileReferenceMeta fileReferenceMeta = _fileReferenceMetaDataExtractor.ExtractReferenceMetadata(localFileEdge, subscriptionRootPath);
                fileSystemReferences.Add(_rfsCommonFactory.CreateFileSystemReference(referenceId, fileReferenceMeta));
            }

            return fileSystemReferences;
        }

        /// <summary>
        /// Builds an update job for the existing remote id of the modified object. References, back
        /// references and lock information are read only when the job asks for them. Back-reference
        /// bookkeeping in the completion runs only when the remote file was actually updated.
        /// </summary>
        internal IJob UpdateRemoteFileInitializeJob(
            DiffRecord.Modify modifyOp,
            ISubscriptionInfo subscriptionInfo,
            ILocalReferenceGraph references,
            IReadOnlyDictionary<RelativePath, IFileReferenceMeta> removedCircularReferenceParents,
            IEnumerable<IJob> dependentJobs)
        {
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            IBackreferenceCache backreferenceCache = subscriptionInfo.BackreferenceCache;
            IPropertyCache propertyCache = subscriptionInfo.PropertyCache;
            ExceptionUtils.GetNonNullOrThrow(modifyOp.Object.ParentSyncFolder, "parent",
                nameof(UpdateRemoteFileInitializeJob));
            FileSystemId fileId = modifyOp.Object.SyncObject.ToFileSystemId();
            var path = new FilePath(GetJobPath(syncStoreAccess, modifyOp.Path));

            return _jobFactory.CreateUpdateFileJob(fileId,
                () => GetReferenceIdsFromGraph(syncStoreAccess, references),
                () => backreferenceCache.GetBackReferences(new FileRelativePath((string)modifyOp.Path)),
                () => subscriptionInfo.PropertyCache.GetLockInformation(fileId),
                path,
                modifyOp,
                (updateFileResponse, remoteFileUpdated, uploadedLastWriteTimeUtc) =>
                {
                    // The file uploaded had valid circular dependencies
                    if (remoteFileUpdated)
                    {
                        foreach (KeyValuePair<RelativePath, IFileReferenceMeta> circularReferenceParent in
                                 removedCircularReferenceParents)
                        {
                            IFileSystemReference reference = _rfsCommonFactory.CreateFileSystemReference(
                                updateFileResponse.Id, circularReferenceParent.Value);
                            backreferenceCache.AddBackReference(new FileRelativePath((string)circularReferenceParent.Key),
                                reference);
                        }

                        backreferenceCache.RemoveBackReference(new FileRelativePath((string)modifyOp.Path));
                    }

                    UpdateRemoteFileCompletion(modifyOp, syncStoreAccess, propertyCache, path,
                        updateFileResponse, remoteFileUpdated, uploadedLastWriteTimeUtc);
                },
                CreateUndoJobConfiguration(modifyOp, subscriptionInfo),
                dependentJobs,
                subscriptionInfo.Subscription, ConvertLocalToRemoteId);
        }

        /// <summary>
        /// Applies a finished update. The store is always updated, but properties are stored only
        /// when the remote file was updated, and the published event carries the negated
        /// remoteFileUpdated flag. No id mapping is written because the file already had a remote
        /// id.
        /// </summary>
        internal void UpdateRemoteFileCompletion(
            DiffRecord.Modify modifyOp,
            ISyncStoreAccess syncStoreAccess,
            IPropertyCache propertyCache,
            FilePath path,
            IRemoteFile resultFile,
            bool remoteFileUpdated,
            DateTime uploadedLastWriteTimeUtc)
        {
            SyncStoreAccess.ApplyResult fileResult =
                syncStoreAccess.ApplyFileOperatedOnFromLocal(modifyOp, resultFile, LookupRemoteUniqueId);

            if (remoteFileUpdated)
            {
                propertyCache.SetFileProperties(resultFile.Yield(), m =>
                    m.ToRemoteFileProperties());
            }

            bool inSync = ShouldMarkFileInSync(fileResult.InSync, path, uploadedLastWriteTimeUtc);
            _fileSystemItemSyncedEventManager.SendEvent(this, path, resultFile.Id, inSync);

            _mediator.Publish(new RemoteFileUpdated(path, resultFile.Id, !remoteFileUpdated));
        }

        /// <summary>
        /// The remote id comes from the source object (Prev) and the path from the destination; the
        /// existing comment covers the target parent. requiresJobRefresh carries the
        /// dependencyRequiresRefresh computed during queuing.
        /// </summary>
        internal IJob MoveRemoteFileInitializeJob(
            DiffRecord.Move moveOp,
            ISubscriptionInfo subscriptionInfo,
            IEnumerable<IJob> dependentJobs,
            bool requiresJobRefresh,
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher)
        {
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            IPropertyCache propertyCache = subscriptionInfo.PropertyCache;
            DiffObject fromObject = moveOp.Prev;
            DiffObject targetObject = moveOp.Object;
            fromObject.IsNotNull(nameof(fromObject));
            targetObject.IsNotNull(nameof(targetObject));
            ExceptionUtils.GetNonNullOrThrow(fromObject.ParentSyncFolder, "fromParent",
                nameof(MoveRemoteFileInitializeJob));
            var fileSystemId = new FileSystemId(fromObject.SyncObject.Id,
                fromObject.SyncObject.ProviderMetadata);
            var fullPath = new FilePath(GetJobPath(syncStoreAccess, moveOp.Path));

            // Note: never accept toParentId from MoveOp, because it may sometimes not sync (it does not sync for add-in remapping, for instance) 
            //       It is the job's responsibility to figure out the toParentId id
            return _jobFactory.CreateMoveFileJob(fileSystemId,
                fullPath,
                moveOp.Object.Hash,
                () => GetParentId(moveOp, syncStoreAccess, fullPath),
                (resultFile, refreshJobs) =>
                {
                    MoveRemoteFileCompletion(moveOp, syncStoreAccess, propertyCache, resultFile, refreshJobs,
                        syncManagerServicesForJobRefresher);
                },
                CreateUndoJobConfiguration(moveOp, subscriptionInfo),
                dependentJobs, requiresJobRefresh, subscriptionInfo, ConvertLocalToRemoteId);
        }

        /// <summary>
        /// In addition to what the file move passes, the folder move also hands over the source
        /// name and the id of the source parent folder, both taken from the Prev object.
        /// </summary>
        internal IJob MoveRemoteFolderInitializeJob(
            DiffRecord.Move moveOp,
            ISubscriptionInfo subscriptionInfo,
            IEnumerable<IJob> dependentJobs)
        {
            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;

            DiffObject fromObject = moveOp.Prev;
            DiffObject targetObject = moveOp.Object;
            fromObject.IsNotNull(nameof(fromObject));
            targetObject.IsNotNull(nameof(targetObject));
            SyncFolder fromParent = fromObject.ParentSyncFolder;
            ExceptionUtils.GetNonNullOrThrow(fromParent, nameof(fromParent),
                nameof(MoveRemoteFolderInitializeJob));

            SyncObject fromSyncObject = fromObject.SyncObject;
            var fileSystemId = fromSyncObject.ToFileSystemId();
            FileSystemName fromName = fromSyncObject.Name.ToFileSystemName();
            FileSystemId fileSystemToParentId = fromParent.ToFileSystemId();
            var fullPath = new FolderPath(GetJobPath(syncStoreAccess, moveOp.Path));

            // Note: never accept toParentId from MoveOp, because it may sometimes not sync (it does not sync for add-in remapping, for instance) 
            //       It is the job's responsibility to figure out the toParentId id

            return _jobFactory.CreateMoveFolderJob(fileSystemId,
                fromName,
                fullPath,
                moveOp.Object.Hash,
                fileSystemToParentId,
                () => GetParentId(moveOp, syncStoreAccess, fullPath),
                resultFolder =>
                {
                    MoveRemoteFolderCompletion(moveOp, syncStoreAccess, resultFolder);
                },
                CreateUndoJobConfiguration(moveOp, subscriptionInfo), dependentJobs,
                subscriptionInfo.Subscription, ConvertLocalToRemoteId);
        }

        /// <summary>
        /// Applies a finished folder move to the store and sends the synced event for the
        /// destination path. Unlike the create completion, it records no id mapping.
        /// </summary>
        internal void MoveRemoteFolderCompletion(DiffRecord.Move moveOp, ISyncStoreAccess syncStoreAccess, IRemoteFolder resultFolder)
        {
            SyncStoreAccess.ApplyResult folderResult = syncStoreAccess.ApplyFolderOperatedOnFromLocal((SyncFolder)moveOp.Object.SyncObject,
                moveOp.Object.Hash, resultFolder, LookupRemoteUniqueId);

            var fullPath = new FileSystemPath(GetJobPath(syncStoreAccess, moveOp.Path));
            _fileSystemItemSyncedEventManager.SendEvent(this, fullPath, resultFolder.Id, folderResult.InSync);

            _mediator.Publish(new RemoteFolderMoved(fullPath, resultFolder.Id));
        }

        /// <summary>
        /// Applies a finished file move: it updates the store, stores the remote properties and
        /// sends the synced event for the destination path. When the job reports refreshJobs, a new
        /// refresh is requested as local activity before RemoteFileMoved is published.
        /// </summary>
        internal void MoveRemoteFileCompletion(
            DiffRecord.Move moveOp,
            ISyncStoreAccess syncStoreAccess,
            IPropertyCache propertyCache,
            IRemoteFile resultFile,
            bool refreshJobs,
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher)
        {
            SyncStoreAccess.ApplyResult fileResult =
                syncStoreAccess.ApplyFileOperatedOnFromLocal(moveOp, resultFile, LookupRemoteUniqueId);

            propertyCache.SetFileProperties(resultFile.Yield(), m =>
                m.ToRemoteFileProperties());
            var fullPath = new FileSystemPath(GetJobPath(syncStoreAccess, moveOp.Path));
            _fileSystemItemSyncedEventManager.SendEvent(this, fullPath, resultFile.Id, fileResult.InSync);

            if (refreshJobs)
            {
                syncManagerServicesForJobRefresher.TriggerRefreshJobs(fromLocalActivity: true);
            }

            _mediator.Publish(new RemoteFileMoved(fullPath, resultFile.Id)).ConfigureAwait(false);
        }
    }
}

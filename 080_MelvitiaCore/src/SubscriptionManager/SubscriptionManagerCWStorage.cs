/*
 * Persists CW subscriptions in three LiteDB collections: hub rows, project rows, and one state row
 * per project holding SubscriptionState, sync token, job value id and last sync ticks. Work that
 * spans collections goes through RunUnderLock on the whole database, and single-collection work
 * through RunWithCollection. Reads rebuild ISubscription objects from a project, its hub and its
 * state, as a hub folder plus a project folder carrying Forge DM ids from
 * IFormaProjectIdMappingStorage. Deleting a project also clears its Forma mapping and legacy
 * migration records and drops a hub that nothing references. The constructor creates indexes only
 * when EnableProjectSelectionWithSearch is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Autodesk.Common.IO;
using Path = System.IO.Path;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Stores CW subscriptions (hubs, projects and their state) in the local database.
    /// </summary>
    internal sealed class SubscriptionManagerCWStorage : ISubscriptionManagerCWStorage
    {
        private const string StoreName = "CW subscription storage";
        /// <summary>
        /// Version numbers written into the metadata envelopes: 1 for hub FileSystemIds, 2 for
        /// project FileSystemIds.
        /// </summary>
        private const int MetaDataFormatHub = 1;
        private const int MetaDataFormatProject = 2;
        /// <summary>
        /// Property keys placed on the rebuilt folders; the project folder can get all four, the
        /// hub folder only ForgeHubId.
        /// </summary>
        private const string ForgeProjectIdPropertyId = "ForgeProjectId";
        private const string ForgeHubIdPropertyId = "ForgeHubId";
        private const string ForgeParentIdPropertyId = "ForgeParentId";
        private const string WebViewPropertyId = "WebView";

        private readonly ISubscriptionCWDatabase _database;
        private readonly ISubscriptionFactory _subscriptionFactory;
        private readonly Melvitia.RemoteFileSystem.Contracts.IFormaProjectIdMappingStorage _formaProjectIdMapping;
        private readonly ILegacyMigrationRepository _legacyMigrationRepository;
        private readonly ILogger _logger;

        /// <summary>
        /// Collection names inside the shared database; InitDB indexes all three.
        /// </summary>
        private static readonly string HubTableName = "hub_subscriptions";
        private static readonly string ProjectTableName = "project_subscriptions";
        private static readonly string StateTableName = "subscription_state";

        // States whose subscriptions are not reported as active.
        private static readonly SubscriptionState[] ExcludedStates =
        {
            SubscriptionState.Initial,
            SubscriptionState.SubscribeFailed,
            SubscriptionState.UnsubscribePending,
            SubscriptionState.UnsubscribeInProgress,
            SubscriptionState.UnsubscribeFailed
        };

        /// <summary>
        /// Set only by EnsureDatabase; no other method checks it.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// With the flag off the database is not initialized here, and IsInitialized stays false
        /// until a caller runs EnsureDatabase.
        /// </summary>
        public SubscriptionManagerCWStorage(ISubscriptionCWDatabase database,
            ISubscriptionFactory subscriptionFactory,
            Melvitia.RemoteFileSystem.Contracts.IFormaProjectIdMappingStorage formaProjectIdMapping,
            ILegacyMigrationRepository legacyMigrationRepository,
            IFeatureFlags featureFlags,
            ILogger logger)
        {
            Check.IsNotNull(database, nameof(database));
            Check.IsNotNull(subscriptionFactory, nameof(subscriptionFactory));
            Check.IsNotNull(formaProjectIdMapping, nameof(formaProjectIdMapping));
            Check.IsNotNull(legacyMigrationRepository, nameof(legacyMigrationRepository));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            this._database = database;
            this._subscriptionFactory = subscriptionFactory;
            this._formaProjectIdMapping = formaProjectIdMapping;
            this._legacyMigrationRepository = legacyMigrationRepository;
            this._logger = logger.CreateContextLogger(new[] { nameof(SubscriptionManagerCWStorage) }, null);

            if (featureFlags.EnableProjectSelectionWithSearch)
            {
                this.EnsureDatabase();
            }
        }

        public bool IsInitialized => this._initialized;

        /// <summary>
        /// InitDB only ensures indexes, so this can be called repeatedly; _initialized is set once
        /// RunWithCWStorage returns.
        /// </summary>
        public void EnsureDatabase()
        {
            this.RunWithCWStorage(InitDB, "initialize");
            this._initialized = true;
        }

        /// <summary>
        /// Writes the hub, project and state rows in one locked pass. The hub row is shared, so the
        /// latest call overwrites hub name, web URL and collection id for every project of that
        /// hub. The project row is replaced whole, flags and local path included. An existing state
        /// row is left untouched, so re-adding a project keeps its current state, sync token and
        /// job value id.
        /// </summary>
        public void AddOrUpdate(string hubId,
            string hubName,
            string hubWebUrl,
            string projectId,
            string projectName,
            string projectWebUrl,
            string collectionId,
            string rootFolderId,
            string fileSystemIdMetaData,
            string syncDbGuid,
            string localPath,
            string driveType,
            SubscriptionFlags flags)
        {
            this._logger.Log(LogType.Info,
                "AddOrUpdate: projectId={ProjectId} hubId={HubId} driveType={DriveType} syncDbGuid={SyncDbGuid}",
                projectId, hubId, driveType, syncDbGuid);

            this.RunWithCWStorage(db =>
            {
                var hubCol = db.GetCollection<HubDbModel>(HubTableName);
                var projCol = db.GetCollection<ProjectDbModel>(ProjectTableName);
                var stateCol = db.GetCollection<SubscriptionStateDbModel>(StateTableName);

                // Reusing the existing DbId makes the upsert replace the hub row rather than add a
                // second row with the same HubId.
                var existing = hubCol.FindOne(h => h.HubId == hubId);
                var hubDb = new HubDbModel(
                    existing?.DbId, hubId, hubName, hubWebUrl, collectionId);
                hubCol.Upsert(hubDb);

                // Extract the L2FS FileSystemId from the metadata JSON envelope.
                var l2fsFileSystemId = ExtractL2FSFileSystemId(fileSystemIdMetaData);

                // Same id reuse for the project row, looked up by ProjectId.
                var projDb = new ProjectDbModel(
                    projCol.FindOne(p => p.ProjectId == projectId)?.DbId,
                    projectId, hubId, projectName, projectWebUrl,
                    collectionId, rootFolderId, l2fsFileSystemId,
                    syncDbGuid, localPath, 0L,
                    flags, driveType);
                projCol.Upsert(projDb);

                // A new state row starts in SubscriptionState.Initial, which ExcludedStates treats
                // as not active, so the project stays out of GetActiveProjectIds until its state
                // is updated.
                if (stateCol.FindOne(s => s.ProjectId == projectId) == null)
                {
                    stateCol.Insert(new SubscriptionStateDbModel(
                        null, projectId, null, 0, SubscriptionState.Initial));
                }
            }, "add or update subscription in");
        }

        /// <summary>
        /// Cascading delete by CW project id; an unknown id removes no rows from the three
        /// collections.
        /// </summary>
        public void Delete(string projectId)
        {
            this._logger.Log(LogType.Info, "Delete: projectId={ProjectId}", projectId);

            this.RunWithCWStorage(db =>
            {
                this.DeleteCore(db, projectId);
            }, "delete subscription from");
        }

        /// <summary>
        /// The folder's UniqueId value is matched against stored RootFolderId together with the
        /// drive type; when nothing matches, the call only logs.
        /// </summary>
        public void Delete(string driveType, IFileSystemId folderId)
        {
            this.RunWithCWStorage(db =>
            {
                var projectId = FindProjectByRootFolderId(db, folderId.UniqueId.Value, driveType)?.ProjectId;
                this._logger.Log(LogType.Info,
                    "Delete(folderId): driveType={DriveType} folderId={FolderId} resolvedProjectId={ProjectId}",
                    driveType, folderId.UniqueId.Value, projectId ?? "NOT_FOUND");

                if (projectId != null)
                {
                    this.DeleteCore(db, projectId);
                }
            }, "delete subscription from");
        }

        /// <summary>
        /// Resolves the project through the state row that holds this job value id; returns false
        /// when no row has it, and true once DeleteCore has run.
        /// </summary>
        public bool Delete(IJobValueId jobValueId)
        {
            return this.RunWithCWStorage(db =>
            {
                var projectId = db.GetCollection<SubscriptionStateDbModel>(StateTableName)
                    .FindOne(s => s.JobValueId == jobValueId.Value)?.ProjectId;
                this._logger.Log(LogType.Info,
                    "Delete(jobValueId): jobValueId={JobValueId} resolvedProjectId={ProjectId}",
                    jobValueId.Value, projectId ?? "NOT_FOUND");

                if (projectId == null)
                {
                    return false;
                }

                this.DeleteCore(db, projectId);
                return true;
            }, "delete subscription from");
        }

        /// <summary>
        /// Loads all three collections once and joins them in memory. Projects whose hub row is
        /// missing are skipped, and a project without a state row is reported as SubscribePending.
        /// Hub ids are matched case-insensitively and state project ids ordinally, and ToDictionary
        /// requires each key to be unique under that comparer.
        /// </summary>
        public IReadOnlyCollection<ISubscription> GetAll()
        {
            return this.RunWithCWStorage<IReadOnlyCollection<ISubscription>>(db =>
            {
                var projects = db.GetCollection<ProjectDbModel>(ProjectTableName).FindAll().ToList();
                var hubs = db.GetCollection<HubDbModel>(HubTableName).FindAll()
                    .ToDictionary(h => h.HubId, StringComparer.OrdinalIgnoreCase);
                var states = db.GetCollection<SubscriptionStateDbModel>(StateTableName).FindAll()
                    .ToDictionary(s => s.ProjectId, StringComparer.Ordinal);

                this._logger.Log(LogType.Info,
                    "GetAll: loading {Count} subscription(s) from CW storage",
                    projects.Count.ToString());

                var subscriptions = new List<ISubscription>(projects.Count);
                foreach (var proj in projects)
                {
                    if (!hubs.TryGetValue(proj.HubId, out var hub))
                    {
                        continue;
                    }

                    states.TryGetValue(proj.ProjectId, out var state);
                    this._logger.Log(LogType.Verbose,
                        "GetAll: projectId={ProjectId} driveType={DriveType} state={State}",
                        proj.ProjectId, proj.DriveType, state?.State ?? SubscriptionState.SubscribePending);

                    subscriptions.Add(this.BuildSubscription(proj, hub, state));
                }

                return subscriptions;
            }, "read subscriptions from");
        }

        /// <summary>
        /// True only for state Subscribed; pending, failed and missing rows all give false.
        /// </summary>
        public bool IsSubscribed(string projectId)
        {
            return this.RunWithCWStorage<SubscriptionStateDbModel, bool>(StateTableName, col =>
            {
                var state = col.FindOne(s => s.ProjectId == projectId);
                return state != null && state.State == SubscriptionState.Subscribed;
            }, "read subscription state from");
        }

        /// <summary>
        /// Only updates an existing state row; if AddOrUpdate never created one, a warning is
        /// logged and nothing is stored.
        /// </summary>
        public void UpdateState(string projectId, SubscriptionState state)
        {
            this._logger.Log(LogType.Info,
                "UpdateState: projectId={ProjectId} newState={State}",
                projectId, state);

            this.RunWithCWStorage<SubscriptionStateDbModel>(StateTableName, col =>
            {
                var row = col.FindOne(s => s.ProjectId == projectId);
                if (row != null)
                {
                    row.State = state;
                    col.Update(row);
                    return;
                }

                this._logger.Log(LogType.Warning,
                    "UpdateState: no state row found for project {ProjectId}", projectId);
            }, "update subscription state in");
        }

        /// <summary>
        /// Same as UpdateState by project id, except that it first finds the project by root folder
        /// id and drive type.
        /// </summary>
        public void UpdateState(string driveType, FileSystemId folderId, SubscriptionState state)
        {
            this._logger.Log(LogType.Info,
                "UpdateState(folderId): driveType={DriveType} folderId={FolderId} newState={State}",
                driveType, folderId.UniqueId.Value, state.ToString());

            this.RunWithCWStorage(db =>
            {
                var proj = FindProjectByRootFolderId(db, folderId.UniqueId.Value, driveType);
                if (proj == null)
                {
                    this._logger.Log(LogType.Warning,
                        "UpdateState(folderId): no project found for SyncDbGuid {SyncDbGuid}",
                        folderId.UniqueId.Value);
                    return;
                }

                var stateCol = db.GetCollection<SubscriptionStateDbModel>(StateTableName);
                var row = stateCol.FindOne(s => s.ProjectId == proj.ProjectId);
                if (row != null)
                {
                    row.State = state;
                    stateCol.Update(row);
                    return;
                }

                this._logger.Log(LogType.Warning,
                    "UpdateState(folderId): no state row found for project {ProjectId}", proj.ProjectId);
            }, "update subscription state in");
        }

        /// <summary>
        /// Replaces only the sync token; LastSyncTicks is left unchanged, unlike in
        /// UpdateSyncTokenAndState.
        /// </summary>
        public void UpdateSyncToken(string projectId, string syncToken)
        {
            this.RunWithCWStorage<SubscriptionStateDbModel>(StateTableName, col =>
            {
                var row = col.FindOne(s => s.ProjectId == projectId);
                if (row != null)
                {
                    row.SyncToken = syncToken;
                    col.Update(row);
                    return;
                }

                this._logger.Log(LogType.Warning,
                    "UpdateSyncToken: no state row found for project {ProjectId}", projectId);
            }, "update sync token in");
        }

        /// <summary>
        /// Counts project rows in every state, Initial and pending unsubscribes included;
        /// GetActiveProjectIds is the state-filtered alternative.
        /// </summary>
        public int Count()
        {
            return this.RunWithCWStorage<ProjectDbModel, int>(ProjectTableName,
                col => col.Count(), "count subscriptions in");
        }

        public bool Any()
        {
            return this.RunWithCWStorage<ProjectDbModel, bool>(ProjectTableName,
                col => col.Count() > 0, "count subscriptions in");
        }

        /// <summary>
        /// True when any state row has one of the given states; an empty array gives false, and a
        /// project without a state row never matches.
        /// </summary>
        public bool Any(params SubscriptionState[] states)
        {
            return this.RunWithCWStorage<SubscriptionStateDbModel, bool>(StateTableName,
                col => col.Exists(s => states.Contains(s.State)), "read subscription state from");
        }

        /// <summary>
        /// Null for an unknown project or for a project stored without a sync db guid.
        /// </summary>
        public string GetProjectSyncDbGuid(string projectId)
        {
            return this.RunWithCWStorage<ProjectDbModel, string>(ProjectTableName,
                col => col.FindOne(p => p.ProjectId == projectId)?.SyncDbGuid, "read from");
        }

        /// <summary>
        /// Reports whether another project already uses localPath. Paths are compared
        /// case-insensitively, and the project itself is excluded by ordinal id, so saving the same
        /// project again is not a collision. Example: with 'C:\DC\Hub\P1' stored for project A,
        /// querying 'c:\dc\hub\p1' for project B gives true, and for project A gives false. This is
        /// a plain string match, so a trailing separator makes two paths differ.
        /// </summary>
        public bool IsLocalPathTaken(string localPath, string projectId)
        {
            return this.RunWithCWStorage(db =>
                db.GetCollection<ProjectDbModel>(ProjectTableName).FindAll()
                    .Any(p => string.Equals(p.LocalPath, localPath, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(p.ProjectId, projectId, StringComparison.Ordinal)),
                "check local path collision in");
        }

        /// <summary>
        /// Null when no project has this root folder and drive type, or when that project's hub row
        /// is missing.
        /// </summary>
        public ISubscription SingleOrDefault(string driveType, IFileSystemId folderId)
        {
            return this.RunWithCWStorage(db =>
            {
                var proj = FindProjectByRootFolderId(db, folderId.UniqueId.Value, driveType);
                if (proj == null)
                {
                    return null;
                }

                return this.ReconstructSubscription(db, proj);
            }, "read subscription from");
        }

        /// <summary>
        /// Follows the job value id to its state row, the state row to its project, and the project
        /// to its hub; a miss at any step gives null.
        /// </summary>
        public ISubscription SingleOrDefault(IJobValueId jobValueId)
        {
            return this.RunWithCWStorage(db =>
            {
                var state = db.GetCollection<SubscriptionStateDbModel>(StateTableName)
                    .FindOne(s => s.JobValueId == jobValueId.Value);
                if (state == null)
                {
                    return null;
                }

                var proj = db.GetCollection<ProjectDbModel>(ProjectTableName)
                    .FindOne(p => p.ProjectId == state.ProjectId);
                if (proj == null)
                {
                    return null;
                }

                return this.ReconstructSubscription(db, proj);
            }, "read subscription from");
        }

        /// <summary>
        /// Also stamps LastSyncTicks with the current UTC ticks, which BuildSubscription prefers
        /// over the project row's own last sync time.
        /// </summary>
        public void UpdateSyncTokenAndState(string driveType, FileSystemId folderId, string syncToken, SubscriptionState state)
        {
            this.RunWithCWStorage(db =>
            {
                var proj = FindProjectByRootFolderId(db, folderId.UniqueId.Value, driveType);
                if (proj == null)
                {
                    this._logger.Log(LogType.Warning,
                        "UpdateSyncTokenAndState: no project found for SyncDbGuid {SyncDbGuid}",
                        folderId.UniqueId.Value);
                    return;
                }

                var stateCol = db.GetCollection<SubscriptionStateDbModel>(StateTableName);
                var row = stateCol.FindOne(s => s.ProjectId == proj.ProjectId);
                if (row != null)
                {
                    row.SyncToken = syncToken;
                    row.State = state;
                    row.LastSyncTicks = DateTime.UtcNow.Ticks;
                    stateCol.Update(row);
                    return;
                }

                this._logger.Log(LogType.Warning,
                    "UpdateSyncTokenAndState: no state row found for project {ProjectId}", proj.ProjectId);
            }, "update sync token and state in");
        }

        /// <summary>
        /// Updates the state row and the project's HasLongPaths flag independently: a missing state
        /// row only logs, and the flag is still written. A null jobValueId clears the stored job
        /// value id.
        /// </summary>
        public void UpdateAllProperties(string driveType,
            FileSystemId folderId,
            string syncToken,
            SubscriptionState state,
            IJobValueId jobValueId,
            bool hasLongPaths)
        {
            this.RunWithCWStorage(db =>
            {
                var proj = FindProjectByRootFolderId(db, folderId.UniqueId.Value, driveType);
                if (proj == null)
                {
                    this._logger.Log(LogType.Warning,
                        "UpdateAllProperties: no project found for SyncDbGuid {SyncDbGuid}",
                        folderId.UniqueId.Value);
                    return;
                }

                var stateCol = db.GetCollection<SubscriptionStateDbModel>(StateTableName);
                var row = stateCol.FindOne(s => s.ProjectId == proj.ProjectId);
                if (row != null)
                {
                    row.SyncToken = syncToken;
                    row.State = state;
                    row.LastSyncTicks = DateTime.UtcNow.Ticks;
                    row.JobValueId = jobValueId?.Value;
                    stateCol.Update(row);
                }
                else
                {
                    this._logger.Log(LogType.Warning,
                        "UpdateAllProperties: no state row found for project {ProjectId}", proj.ProjectId);
                }

                var projCol = db.GetCollection<ProjectDbModel>(ProjectTableName);
                var projRow = projCol.FindOne(p => p.ProjectId == proj.ProjectId);
                if (projRow != null)
                {
                    // Only the HasLongPaths bit changes and other flag bits are kept; for example,
                    // hasLongPaths false clears just that bit from the current flags.
                    if (hasLongPaths)
                    {
                        projRow.Flags |= SubscriptionFlags.HasLongPaths;
                    }
                    else
                    {
                        projRow.Flags &= ~SubscriptionFlags.HasLongPaths;
                    }

                    projCol.Update(projRow);
                }
            }, "update subscription properties in");
        }

        /// <summary>
        /// Does nothing when the project or its state row is missing; a null jobValueId clears the
        /// stored value.
        /// </summary>
        public void UpdateJobValueId(string driveType, FileSystemId folderId, IJobValueId jobValueId)
        {
            this.RunWithCWStorage(db =>
            {
                var proj = FindProjectByRootFolderId(db, folderId.UniqueId.Value, driveType);
                if (proj == null)
                {
                    return;
                }

                var stateCol = db.GetCollection<SubscriptionStateDbModel>(StateTableName);
                var row = stateCol.FindOne(s => s.ProjectId == proj.ProjectId);
                if (row == null)
                {
                    return;
                }

                row.JobValueId = jobValueId?.Value;
                stateCol.Update(row);
            }, "update job value ID in");
        }

        /// <summary>
        /// Resolves relative paths to subscription folders by walking each path one segment at a
        /// time, from a root folder (one with no ParentId) down through its children, matching
        /// names case-insensitively. Only paths whose every segment resolves are added, keyed by
        /// the stored folder names' casing. Example: 'hub\proj', with a root folder 'Hub' that has
        /// a child 'Proj', yields key 'Hub\Proj'; if 'proj' is absent, nothing is added. Folders
        /// come from GetAll, so each call loads every subscription and resolves its Forge ids.
        /// </summary>
        public IReadOnlyDictionary<RelativePath, ISubscriptionFolder> GetSubscriptionFolders(
            string driveType,
            IEnumerable<RelativePath> paths)
        {
            var folders = this.GetAll()
                .SelectMany(sub => sub.Folders.Where(f => f.DriveType.Equals(driveType, StringComparison.OrdinalIgnoreCase)))
                .ToList();

            var result = new Dictionary<RelativePath, ISubscriptionFolder>();
            foreach (var path in paths)
            {
                SyncObjectId? parentUniqueId = null;
                // Segments are split only on Path.DirectorySeparatorChar; any other separator
                // stays inside a segment, which then cannot match a folder name.
                var parts = path.Value.Split(Path.DirectorySeparatorChar);
                var resolvedNames = new Queue<string>();

                for (var i = 0; i < parts.Length; i++)
                {
                    var part = parts[i];
                    // FirstOrDefault takes the first match, so sibling folders whose names differ
                    // only in case resolve to whichever comes first.
                    var folder = folders.FirstOrDefault(f =>
                    {
                        var parentMatches = f.ParentId is null
                            ? !parentUniqueId.HasValue
                            : parentUniqueId.HasValue && f.ParentId.UniqueId == parentUniqueId.Value;
                        return parentMatches
                            && ((RelativePath)f.Name).Value.Equals(part, StringComparison.OrdinalIgnoreCase);
                    });

                    if (folder == null)
                    {
                        break;
                    }

                    // The matched folder becomes the required parent for the next segment.
                    parentUniqueId = folder.Id.UniqueId;
                    resolvedNames.Enqueue(((RelativePath)folder.Name).Value);

                    if (i == parts.Length - 1)
                    {
                        var resolvedPath = new RelativePath(
                            string.Join(Path.DirectorySeparatorChar.ToString(), resolvedNames));
                        result[resolvedPath] = folder;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Matches the root folder id alone without the drive type, unlike
        /// FindProjectByRootFolderId.
        /// </summary>
        public string GetProjectIdByRootFolderId(string rootFolderId)
        {
            return this.RunWithCWStorage<ProjectDbModel, string>(ProjectTableName,
                col => col.FindOne(p => p.RootFolderId == rootFolderId)?.ProjectId, "read from");
        }

        /// <summary>
        /// Project ids of state rows whose state is not in ExcludedStates, such as SubscribePending
        /// and Subscribed. A project with no state row is not returned here, although GetAll
        /// reports it as SubscribePending.
        /// </summary>
        public IReadOnlyCollection<string> GetActiveProjectIds()
        {
            IReadOnlyCollection<string> GetActiveImpl(ILiteDatabase db)
            {
                return db.GetCollection<SubscriptionStateDbModel>(StateTableName)
                    .Find(s => !ExcludedStates.Contains(s.State))
                    .Select(s => s.ProjectId)
                    .ToArray();
            }

            return this.RunWithCWStorage<IReadOnlyCollection<string>>(GetActiveImpl, "read active project IDs from");
        }

        /// <summary>
        /// Applies the same state filter as GetActiveProjectIds, then joins with project rows (ids
        /// compared case-insensitively) and hub rows; an active project whose project or hub row is
        /// missing is left out.
        /// </summary>
        public IReadOnlyCollection<CWSubscribedProject> GetSubscribedProjects()
        {
            IReadOnlyCollection<CWSubscribedProject> GetSubscribedImpl(ILiteDatabase db)
            {
                var activeProjectIds = new HashSet<string>(
                    db.GetCollection<SubscriptionStateDbModel>(StateTableName)
                        .Find(s => !ExcludedStates.Contains(s.State))
                        .Select(s => s.ProjectId),
                    StringComparer.OrdinalIgnoreCase);

                var projects = db.GetCollection<ProjectDbModel>(ProjectTableName)
                    .Find(p => activeProjectIds.Contains(p.ProjectId))
                    .ToList();
                var hubs = db.GetCollection<HubDbModel>(HubTableName).FindAll()
                    .ToDictionary(h => h.HubId, StringComparer.OrdinalIgnoreCase);

                var subscribed = new List<CWSubscribedProject>(projects.Count);
                foreach (var proj in projects)
                {
                    if (hubs.TryGetValue(proj.HubId, out var hub))
                    {
                        subscribed.Add(new CWSubscribedProject(
                            proj.ProjectId, proj.ProjectName, proj.HubId, hub.HubName, proj.DriveType));
                    }
                }

                return subscribed;
            }

            var result = this.RunWithCWStorage<IReadOnlyCollection<CWSubscribedProject>>(
                GetSubscribedImpl, "read subscribed projects from");
            this._logger.Log(LogType.Info,
                "GetSubscribedProjects: returning {Count} active subscribed project(s)",
                result.Count.ToString());
            return result;
        }

        /// <summary>
        /// Deletes the project and state rows, then the Forma mapping and legacy migration records
        /// for the id, then the hub if nothing references it. The hub id must be read before the
        /// project row is deleted, because it cannot be found afterwards. The mapping and migration
        /// deletes run their own storage calls from inside this locked work, and the mapping delete
        /// does nothing when its feature flag is off.
        /// </summary>
        private void DeleteCore(ILiteDatabase db, string projectId)
        {
            var projCol = db.GetCollection<ProjectDbModel>(ProjectTableName);

            // Remember the hub so it can be removed once no project refers to it.
            var hubId = projCol.FindOne(p => p.ProjectId == projectId)?.HubId;

            projCol.DeleteMany(p => p.ProjectId == projectId);
            db.GetCollection<SubscriptionStateDbModel>(StateTableName)
                .DeleteMany(s => s.ProjectId == projectId);

            this._formaProjectIdMapping.Delete(projectId);
            this._legacyMigrationRepository.Delete(projectId);

            if (hubId != null)
            {
                // Exists runs after this project's row is gone, so only other projects keep the
                // hub alive.
                if (!projCol.Exists(p => p.HubId == hubId))
                {
                    db.GetCollection<HubDbModel>(HubTableName).DeleteMany(h => h.HubId == hubId);
                }
            }
        }

        /// <summary>
        /// Null when the hub row is gone, consistent with GetAll, which skips such projects.
        /// </summary>
        private ISubscription ReconstructSubscription(ILiteDatabase db, ProjectDbModel proj)
        {
            var hub = db.GetCollection<HubDbModel>(HubTableName)
                .FindOne(h => h.HubId == proj.HubId);

            if (hub == null)
            {
                return null;
            }

            var state = db.GetCollection<SubscriptionStateDbModel>(StateTableName)
                .FindOne(s => s.ProjectId == proj.ProjectId);

            return this.BuildSubscription(proj, hub, state);
        }

        /// <summary>
        /// The hub folder is built first because its id becomes the project folder's parent. A
        /// missing state row gives SubscribePending and a null sync token. Last sync time comes
        /// from the state row's ticks when they are nonzero, otherwise from the project row.
        /// Example: LastSyncTicks is 0 after AddOrUpdate, so proj.GetLastSyncTime() is used; after
        /// UpdateSyncTokenAndState it is that UTC moment.
        /// </summary>
        private ISubscription BuildSubscription(
            ProjectDbModel proj, HubDbModel hub, SubscriptionStateDbModel state)
        {
            var forgeDmIds = this.ResolveForgeDmIds(proj.ProjectId);
            var hubSubFolder = BuildHubSubscriptionFolder(proj, hub, forgeDmIds);
            var projectSubFolder = BuildProjectSubscriptionFolder(proj, hubSubFolder.Id, forgeDmIds);

            return this._subscriptionFactory.CreateSubscription(
                proj.DriveType,
                new[] { (ISubscriptionFolder)hubSubFolder, projectSubFolder },
                state?.State ?? SubscriptionState.SubscribePending,
                null,
                state != null && state.LastSyncTicks != 0
                    ? new DateTime(state.LastSyncTicks, DateTimeKind.Utc)
                    : proj.GetLastSyncTime(),
                proj.Flags,
                state?.SyncToken,
                proj.SyncDbGuid);
        }

        /// <summary>
        /// The id carries the hub id and web-URL metadata. The folder name comes from the local
        /// path's parent folder when one is available, the display name is always the hub name, and
        /// the folder has no parent.
        /// </summary>
        private static SubscriptionFolder BuildHubSubscriptionFolder(
            ProjectDbModel proj,
            HubDbModel hub,
            ForgeDmIds forgeDmIds)
        {
            var id = BuildHubFileSystemId(hub.HubId, hub.HubWebUrl);
            var name = DeriveHubFolderName(proj, hub);
            return new SubscriptionFolder(
                proj.DriveType,
                id,
                new FileSystemName(name),
                hub.HubName,
                false,
                null,
                BuildHubFolderProperties(forgeDmIds));
        }

        /// <summary>
        /// The id is the root folder id with version-2 metadata holding the hub, project, URL,
        /// collection, L2FS file system and root folder ids; the parent is the hub folder.
        /// </summary>
        private static SubscriptionFolder BuildProjectSubscriptionFolder(
            ProjectDbModel proj,
            IFileSystemId hubFolderId,
            ForgeDmIds forgeDmIds)
        {
            var metaData = BuildProjectFileSystemIdMetaData(
                proj.HubId, proj.ProjectId, proj.ProjectWebUrl,
                proj.CollectionId, proj.L2FSFileSystemId, proj.RootFolderId);
            var id = new FileSystemId(new SyncObjectId(proj.RootFolderId), metaData);

            return new SubscriptionFolder(
                proj.DriveType,
                id,
                new FileSystemName(DeriveProjectFolderName(proj)),
                proj.ProjectName,
                true,
                hubFolderId,
                BuildProjectRootProperties(forgeDmIds, proj.ProjectWebUrl));
        }

        /// <summary>
        /// Two-step lookup: CW project id to Forge DM project id, then that Forge id to hub id.
        /// Empty strings count as absent, the hub is looked up only when the project resolved, and
        /// both stay null when the mapping storage is disabled.
        /// </summary>
        private ForgeDmIds ResolveForgeDmIds(string cwProjectId)
        {
            string forgeProjectId = null;
            string forgeHubId = null;

            var resolvedProjectId =
                this._formaProjectIdMapping.TryGetForgeDmProjectId(cwProjectId);
            if (resolvedProjectId is { Length: > 0 } resolvedProjectIdNotNull)
            {
                forgeProjectId = resolvedProjectIdNotNull;

                var resolvedHubId =
                    this._formaProjectIdMapping.TryGetForgeDmHubId(resolvedProjectIdNotNull);
                if (resolvedHubId is { Length: > 0 })
                {
                    forgeHubId = resolvedHubId;
                }
            }

            this._logger.Log(LogType.Verbose,
                "ResolveForgeDmIds: CW project {CwProjectId} ForgeProjectId={ForgeProjectId} ForgeHubId={ForgeHubId}",
                cwProjectId, forgeProjectId ?? "(absent)", forgeHubId ?? "(absent)");

            return new ForgeDmIds(forgeProjectId, forgeHubId);
        }

        /// <summary>
        /// Holds ForgeHubId only when it resolved; otherwise the dictionary is empty.
        /// </summary>
        private static IReadOnlyDictionary<string, IFileSystemPropertyValue> BuildHubFolderProperties(
            ForgeDmIds forgeDmIds)
        {
            var properties = new Dictionary<string, IFileSystemPropertyValue>(
                StringComparer.OrdinalIgnoreCase);

            AddPropertyIfResolved(properties, ForgeHubIdPropertyId, forgeDmIds.HubId);

            return properties;
        }

        /// <summary>
        /// ForgeParentId gets the hub id because the hub is the project's parent. WebView is added
        /// only when the Forge project id resolved and the URL is not empty. Example: project
        /// resolved but hub not gives just ForgeProjectId and WebView.
        /// </summary>
        private static IReadOnlyDictionary<string, IFileSystemPropertyValue> BuildProjectRootProperties(
            ForgeDmIds forgeDmIds,
            string projectWebUrl)
        {
            var properties = new Dictionary<string, IFileSystemPropertyValue>(
                StringComparer.OrdinalIgnoreCase);

            AddPropertyIfResolved(properties, ForgeProjectIdPropertyId, forgeDmIds.ProjectId);
            AddPropertyIfResolved(properties, ForgeHubIdPropertyId, forgeDmIds.HubId);
            AddPropertyIfResolved(properties, ForgeParentIdPropertyId, forgeDmIds.HubId);

            if (forgeDmIds.ProjectId != null)
            {
                AddPropertyIfResolved(properties, WebViewPropertyId, projectWebUrl);
            }

            return properties;
        }

        /// <summary>
        /// Null and empty values are skipped; an existing key is overwritten.
        /// </summary>
        private static void AddPropertyIfResolved(
            IDictionary<string, IFileSystemPropertyValue> properties,
            string propertyId,
            string value)
        {
            if (value is { Length: > 0 } valueNotNull)
            {
                properties[propertyId] = new FileSystemPropertyValue(valueNotNull, null);
            }
        }

        /// <summary>
        /// Both root folder id and drive type must match; FindOne returns a single row even if
        /// several match.
        /// </summary>
        private static ProjectDbModel FindProjectByRootFolderId(
            ILiteDatabase db,
            string rootFolderUrn,
            string driveType)
        {
            return db.GetCollection<ProjectDbModel>(ProjectTableName)
                .FindOne(p => p.RootFolderId == rootFolderUrn && p.DriveType == driveType);
        }

        /// <summary>
        /// EnsureIndex keeps indexes that already exist, so EnsureDatabase can run this repeatedly
        /// without rebuilding them.
        /// </summary>
        private static void InitDB(ILiteDatabase db)
        {
            db.GetCollection<HubDbModel>(HubTableName)
                .EnsureIndex(x => x.HubId);
            var projCol = db.GetCollection<ProjectDbModel>(ProjectTableName);
            projCol.EnsureIndex(x => x.ProjectId);
            projCol.EnsureIndex(x => x.RootFolderId);
            projCol.EnsureIndex(x => x.HubId);
            var stateCol = db.GetCollection<SubscriptionStateDbModel>(StateTableName);
            stateCol.EnsureIndex(x => x.ProjectId);
            stateCol.EnsureIndex(x => x.JobValueId);
        }

        /// <summary>
        /// Whole-database variants over RunUnderLock, used when an operation reads or writes
        /// several collections.
        /// </summary>
        private void RunWithCWStorage(Action<ILiteDatabase> work, string operationClause)
        {
            this._database.RunUnderLock(work, operationClause, StoreName);
        }

        private TResult RunWithCWStorage<TResult>(
            Func<ILiteDatabase, TResult> work,
            string operationClause)
        {
            return this._database.RunUnderLock(work, operationClause, StoreName);
        }

        /// <summary>
        /// Single-collection variants over RunWithCollection, for the collection named by the
        /// caller.
        /// </summary>
        private void RunWithCWStorage<TDocument>(
            string collectionName,
            Action<ILiteCollection<TDocument>> work,
            string operationClause)
        {
            this._database.RunWithCollection(collectionName, work, operationClause, StoreName);
        }

        private TResult RunWithCWStorage<TDocument, TResult>(
            string collectionName,
            Func<ILiteCollection<TDocument>, TResult> work,
            string operationClause)
        {
            return this._database.RunWithCollection(collectionName, work, operationClause, StoreName);
        }

        /// <summary>
        /// Builds a hub-level FileSystemId whose metadata carries the hub web URL.
        /// </summary>
        private static FileSystemId BuildHubFileSystemId(
            string hubId,
            string hubWebUrl)
        {
            // Data holds JSON as a string, so the envelope is double-encoded:
            // {"Version":1,"Data":"{\"URL\":...}"}.
            string webUrlJson = JsonConvert.SerializeObject(new { URL = hubWebUrl });
            string fileSystemIdMetaDataJson = JsonConvert.SerializeObject(
                new { Version = MetaDataFormatHub, Data = webUrlJson });
            return new FileSystemId(new SyncObjectId(hubId), fileSystemIdMetaDataJson);
        }

        /// <summary>
        /// Builds the project FileSystemIdMetaData into JSON format.
        /// </summary>
        private static string BuildProjectFileSystemIdMetaData(
            string hubId,
            string projectId,
            string projectWebUrl,
            string collectionId,
            string l2fsFileSystemId,
            string rootFolderUrn)
        {
            var innerJson = JsonConvert.SerializeObject(new
            {
                HubId = hubId,
                ProjectId = projectId,
                ProjectUrl = projectWebUrl,
                ProjectCollectionId = collectionId,
                FileSystemId = l2fsFileSystemId,
                RootFolderUrn = rootFolderUrn
            });
            // Wraps the inner JSON as a string in the version-2 envelope, the same shape
            // ExtractL2FSFileSystemId reads.
            return JsonConvert.SerializeObject(new { Version = MetaDataFormatProject, Data = innerJson });
        }

        /// <summary>
        /// Extracts the L2FS FileSystemId from the metadata JSON envelope.
        /// The metadata has format: { "Version": 2, "Data": "{ ..., "FileSystemId": "..." }" }
        /// </summary>
        private static string ExtractL2FSFileSystemId(string fileSystemIdMetaData)
        {
            // Any failure returns an empty string instead of throwing, so AddOrUpdate stores an
            // empty L2FS id for null, malformed or incomplete metadata. Example: '{"Version":2}'
            // has no Data and gives ''; a Data string that is not JSON makes the inner Parse
            // throw, which also gives ''.
            try
            {
                // The inner Data field is itself a JSON-encoded string.
                var outer = JObject.Parse(fileSystemIdMetaData);
                var dataObj = outer["Data"]?.Value<string>();
                if (dataObj == null)
                {
                    return string.Empty;
                }

                var inner = JObject.Parse(dataObj);
                return inner["FileSystemId"]?.Value<string>() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Removes characters that are invalid in file system names.
        /// </summary>
        private static string SanitizeFileSystemName(string name)
        {
            return Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(name);
        }

        /// <summary>
        /// Derives the project folder name from localPath (last path component).
        /// Falls back to sanitized ProjectName when localPath is empty or malformed.
        /// </summary>
        private static string DeriveProjectFolderName(ProjectDbModel proj)
        {
            // Example: 'C:\DC\Hub\Proj' gives 'Proj'; with a trailing separator GetFileName
            // returns empty, and the sanitized project name is used instead.
            if (!string.IsNullOrEmpty(proj.LocalPath))
            {
                var folderName = Path.GetFileName(proj.LocalPath);
                if (!string.IsNullOrEmpty(folderName))
                {
                    return folderName;
                }
            }

            return SanitizeFileSystemName(proj.ProjectName);
        }

        /// <summary>
        /// Derives the hub folder name from the parent directory of localPath.
        /// Falls back to sanitized HubName when localPath is empty or malformed.
        /// </summary>
        private static string DeriveHubFolderName(ProjectDbModel proj, HubDbModel hub)
        {
            // Example: 'C:\DC\Hub\Proj' gives 'Hub'. A bare 'Proj' has no directory, and 'C:\Proj'
            // has a root directory with no file name, so both fall back to the sanitized hub name.
            if (!string.IsNullOrEmpty(proj.LocalPath))
            {
                // localPath is <hubDir>\<projectDir>; GetDirectoryName returns the hub dir,
                // then GetFileName gives its name only.
                var hubDir = Path.GetDirectoryName(proj.LocalPath);
                if (!string.IsNullOrEmpty(hubDir))
                {
                    var hubName = Path.GetFileName(hubDir);
                    if (!string.IsNullOrEmpty(hubName))
                    {
                        return hubName;
                    }
                }
            }

            return SanitizeFileSystemName(hub.HubName);
        }

        /// <summary>
        /// Forge DM ids resolved for one CW project; either may be null.
        /// </summary>
        private readonly record struct ForgeDmIds(string ProjectId, string HubId);
    }
}

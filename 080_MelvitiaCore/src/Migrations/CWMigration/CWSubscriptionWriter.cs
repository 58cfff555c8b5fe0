/*
 * Copies a legacy subscription into CW subscription storage as one project record. Write uses a
 * matched hub and project, taking the root folder, collection and file system ids from legacy
 * metadata first and from the project's L2FS reference second. WriteUnavailable builds the record
 * from the subscription and metadata alone. Both insert with AddOrUpdate and then set the state,
 * an optional sync token and, for BIMDocs drive types, the Forma id mapping; if those follow-up
 * writes fail, they delete the record and rethrow.
 */
using System;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Newtonsoft.Json;

namespace Melvitia.Core.Migrations.CWMigration
{
    internal sealed class CWSubscriptionWriter : ICWSubscriptionWriter
    {
        /// <summary>
        /// Drive type names are compared case-insensitively throughout, so differently cased values
        /// from subscriptions still match.
        /// </summary>
        private const string BIMDocsDriveType = "Autodesk.DataSourceType.BIMDocs";
        private const string FusionDriveType = "Autodesk.DataSourceType.Fusion";

        private readonly ISubscriptionManagerCWStorage _cwStorage;
        private readonly IFormaProjectIdMappingStorage _formaMapping;
        private readonly ILogger _logger;

        public CWSubscriptionWriter(
            ISubscriptionManagerCWStorage cwStorage,
            IFormaProjectIdMappingStorage formaMapping,
            ILogger logger)
        {
            _cwStorage = cwStorage;
            _formaMapping = formaMapping;
            _logger = logger.CreateContextLogger(new[] { "CWSubscriptionWriter" });
        }

        /// <summary>
        /// Throws InvalidOperationException when Hub, Project or Metadata is null, before anything
        /// is logged or written, so a bad match leaves storage untouched.
        /// </summary>
        public void Write(CWSubscriptionMatchResult match)
        {
            var subscription = match.Subscription;

            if (match.Hub == null || match.Project == null || match.Metadata == null)
                throw new InvalidOperationException(
                    $"Match result for subscription {subscription.FolderId.UniqueId.Value} is marked as success but has null Hub, Project, or Metadata.");

            var hub = match.Hub;
            var project = match.Project;
            var metadata = match.Metadata;

            _logger.Log(LogType.Verbose, "Write: subscriptionId={SubscriptionId} cwProjectId={CwProjectId} driveType={DriveType}",
                subscription.FolderId.UniqueId.Value, project.Id.Value, subscription.DriveType);

            var rootFolderId = ResolveRootFolderId(subscription, metadata, project);

            // A log label only. It repeats the branch order of ResolveRootFolderId and must be
            // kept in step with that method when it changes.
            var rootUrnSource = string.Equals(subscription.DriveType, BIMDocsDriveType, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(metadata.OriginalProjectUrn) ? "Forma OriginalProjectUrn" :
                !string.IsNullOrEmpty(metadata.RootFolderUrn) ? "RootFolderUrn" : "project.SourceId fallback";
            _logger.Log(LogType.Verbose, "Write: resolved rootFolderId={RootFolderId} (source: {Source})", rootFolderId, rootUrnSource);

            var collectionId = ResolveCollectionId(subscription.DriveType, metadata, project, _logger);
            // Also a log label only. "legacy metadata" means a Fusion drive type with a non-empty
            // metadata CollectionId; every other case is labelled "L2FS reference", even when no
            // reference exists and the id ends up empty.
            var collectionSource = string.Equals(subscription.DriveType, FusionDriveType, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(metadata.CollectionId)
                ? "legacy metadata" : "L2FS reference";
            _logger.Log(LogType.Verbose, "Write: resolved collectionId={CollectionId} (source: {Source})", collectionId, collectionSource);

            var fileSystemId = ResolveFileSystemId(subscription.DriveType, metadata, project, _logger);
            var filesystemSource = string.Equals(subscription.DriveType, FusionDriveType, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(metadata.FileSystemId)
                ? "legacy metadata" : "L2FS reference";
            _logger.Log(LogType.Verbose, "Write: resolved fileSystemId={FileSystemId} (source: {Source})", fileSystemId, filesystemSource);

            var fileSystemIdMetaData = BuildFileSystemIdMetaData(hub, project, collectionId, rootFolderId, fileSystemId);

            var localPath = ResolveLocalPath(subscription);

            _logger.Log(LogType.Verbose, "Write: calling AddOrUpdate for cwProjectId={CwProjectId}", project.Id.Value);

            // The record is inserted first. The updates that follow all address it by the same CW
            // project id, and the catch below deletes it by that id. Null hub and project URLs are
            // stored as empty strings.
            _cwStorage.AddOrUpdate(
                hub.Id,
                hub.HubName,
                hub.HubUrl?.ToString() ?? string.Empty,
                project.Id.Value,
                project.ProjectName,
                project.Url?.ToString() ?? string.Empty,
                collectionId,
                rootFolderId,
                fileSystemIdMetaData,
                subscription.StoreKey,
                localPath,
                subscription.DriveType,
                subscription.Flags);

            try
            {
                _logger.Log(LogType.Verbose, "Write: updating state to {State} for cwProjectId={CwProjectId}", subscription.State, project.Id.Value);
                _cwStorage.UpdateState(project.Id.Value, subscription.State);

                // Only a non-null legacy sync token is copied; when there is none, UpdateSyncToken
                // is not called.
                if (subscription.SyncToken != null)
                {
                    _logger.Log(LogType.Verbose, "Write: preserving legacy sync token for cwProjectId={CwProjectId}", project.Id.Value);
                    _cwStorage.UpdateSyncToken(project.Id.Value, subscription.SyncToken);
                }

                // Only BIMDocs drive types get the Forma mapping, which links the CW project id to
                // the legacy metadata project and hub ids and to the old subscription's unique id.
                if (string.Equals(subscription.DriveType, BIMDocsDriveType, StringComparison.OrdinalIgnoreCase))
                {
                    _logger.Log(LogType.Verbose, "Write: updating Forma bridge table for cwProjectId={CwProjectId}", project.Id.Value);
                    _formaMapping.AddOrUpdate(project.Id.Value, metadata.ProjectId, metadata.HubId);
                    _formaMapping.SetOldSubscriptionUniqueId(project.Id.Value, subscription.FolderId.UniqueId.Value);
                }
            }
            catch (Exception ex) when (!ex.IsKnownProgrammingException())
            {
                // Any exception from the follow-up writes that IsKnownProgrammingException does
                // not flag removes the just-inserted record, so no half-written project stays.
                // throw then passes the original exception on to the caller.
                _logger.Log(LogType.Warn, ex, "Post-insert update failed for project {ProjectId}, removing partial record", project.Id.Value);
                _cwStorage.Delete(project.Id.Value);
                throw;
            }

            _logger.Log(LogType.Information, "Migrated subscription {SubscriptionId} → CW project {ProjectId}",
                subscription.FolderId.UniqueId.Value,
                project.Id.Value);
        }

        /// <summary>
        /// Writes a record for a failed match using only its metadata and subscription fields, and
        /// throws InvalidOperationException when metadata is null. Hub and project URLs are stored
        /// as empty strings, and the project name is the subscription's display name.
        /// </summary>
        public void WriteUnavailable(CWSubscriptionMatchResult failedMatch)
        {
            var subscription = failedMatch.Subscription;
            if (failedMatch.Metadata == null)
                throw new InvalidOperationException(
                    $"Cannot write unavailable project for subscription {subscription.FolderId.UniqueId.Value}: metadata is null.");
            var metadata = failedMatch.Metadata;

            var projectId = metadata.ProjectId;
            var hubId = metadata.HubId;
            var projectName = subscription.DisplaySubscriptionName;
            var projectWebUrl = subscription.DisplayParentPath;
            var driveType = subscription.DriveType;

            _logger.Log(LogType.Verbose, "WriteUnavailable: subscriptionId={SubscriptionId} projectId={ProjectId} driveType={DriveType}",
                subscription.FolderId.UniqueId.Value, projectId, driveType);

            var rootFolderId = ResolveRootFolderIdFromMetadata(driveType, metadata);
            // Collection and file system ids come straight from metadata with no L2FS lookup, and
            // the project web URL inside the metadata JSON is empty.
            var fileSystemIdMetaData = BuildFileSystemIdMetaDataFromValues(hubId, projectId, string.Empty, metadata.CollectionId, rootFolderId, metadata.FileSystemId);
            var localPath = ResolveLocalPath(subscription);

            _logger.Log(LogType.Verbose, "WriteUnavailable: calling AddOrUpdate for projectId={ProjectId}", projectId);

            _cwStorage.AddOrUpdate(
                hubId,
                projectWebUrl,
                string.Empty,
                projectId,
                projectName,
                string.Empty,
                metadata.CollectionId,
                rootFolderId,
                fileSystemIdMetaData,
                subscription.StoreKey,
                localPath,
                driveType,
                subscription.Flags);

            try
            {
                _logger.Log(LogType.Verbose, "WriteUnavailable: updating state to {State} for projectId={ProjectId}", subscription.State, projectId);
                _cwStorage.UpdateState(projectId, subscription.State);

                if (subscription.SyncToken != null)
                {
                    _logger.Log(LogType.Verbose, "WriteUnavailable: preserving legacy sync token for projectId={ProjectId}", projectId);
                    _cwStorage.UpdateSyncToken(projectId, subscription.SyncToken);
                }

                if (string.Equals(driveType, BIMDocsDriveType, StringComparison.OrdinalIgnoreCase))
                {
                    _logger.Log(LogType.Verbose, "WriteUnavailable: updating Forma bridge table for projectId={ProjectId}", projectId);
                    // projectId came from metadata.ProjectId, so the first two arguments here are
                    // the same value.
                    _formaMapping.AddOrUpdate(projectId, metadata.ProjectId, metadata.HubId);
                    _formaMapping.SetOldSubscriptionUniqueId(projectId, subscription.FolderId.UniqueId.Value);
                }
            }
            catch (StorageException ex)
            {
                // Only StorageException triggers cleanup here. The delete has its own catch, so a
                // failed cleanup is logged and the original storage error is still rethrown. Other
                // exception types propagate and leave the record in place.
                _logger.Log(LogType.Warn, ex, "Post-insert update failed for unavailable project {ProjectId}, removing partial record", projectId);
                try { _cwStorage.Delete(projectId); }
                catch (StorageException deleteEx) { _logger.Log(LogType.Warn, deleteEx, "Failed to clean up partial record for unavailable project {ProjectId}", projectId); }
                throw;
            }

            _logger.Log(LogType.Information, "Wrote unavailable project {ProjectId} from subscription {SubscriptionId} to CW storage",
                projectId,
                subscription.FolderId.UniqueId.Value);
        }

        /// <summary>
        /// Picks the root folder id in this order: for BIMDocs a non-empty OriginalProjectUrn, then
        /// any non-empty RootFolderUrn, then the project's SourceId, and an empty string if that is
        /// null. A Fusion subscription with RootFolderUrn set uses it even when OriginalProjectUrn
        /// is also set.
        /// </summary>
        internal static string ResolveRootFolderId(ISubscription subscription, LegacyProjectMetadata metadata, IProject project)
        {
            if (string.Equals(subscription.DriveType, BIMDocsDriveType, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(metadata.OriginalProjectUrn))
            {
                return metadata.OriginalProjectUrn!;
            }

            if (!string.IsNullOrEmpty(metadata.RootFolderUrn))
            {
                return metadata.RootFolderUrn!;
            }

            return project.SourceId ?? string.Empty;
        }

        /// <summary>
        /// Legacy metadata wins only for Fusion drive types. Any other drive type, or Fusion with
        /// an empty CollectionId, takes the id parsed from the project's L2FS reference. Although
        /// declared nullable, the result is never null, since a missing reference gives an empty
        /// string. ResolveFileSystemId below follows the same rules for the file system id.
        /// </summary>
        internal static string? ResolveCollectionId(string driveType, LegacyProjectMetadata metadata, IProject project, ILogger? logger = null)
        {
            if (string.Equals(driveType, FusionDriveType, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(metadata.CollectionId))
            {
                return metadata.CollectionId;
            }

            var (parsedCollectionId, _) = TryParseProjectL2FSReference(project, logger);
            return parsedCollectionId ?? string.Empty;
        }

        internal static string? ResolveFileSystemId(string driveType, LegacyProjectMetadata metadata, IProject project, ILogger? logger = null)
        {
            if (string.Equals(driveType, FusionDriveType, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(metadata.FileSystemId))
            {
                return metadata.FileSystemId;
            }

            var (_, parsedFileSystemId) = TryParseProjectL2FSReference(project, logger);
            return parsedFileSystemId ?? string.Empty;
        }

        /// <summary>
        /// Produces a two-level JSON string: the ids are serialized first and that text is embedded
        /// as a string value, e.g. {"version":2,"fileSystemIdMetaData":"{\"hubId\":...}"}, so
        /// readers must parse twice. Under Json.NET's default settings null ids are written as JSON
        /// null, and a missing project URL becomes an empty string.
        /// </summary>
        internal static string BuildFileSystemIdMetaData(
            IHub hub,
            IProject project,
            string? collectionId,
            string? rootFolderUrn,
            string? fileSystemId)
        {
            var inner = JsonConvert.SerializeObject(new
            {
                hubId = hub.Id,
                projectId = project.Id.Value,
                projectWebUrl = project.Url?.ToString() ?? string.Empty,
                collectionId = collectionId,
                filesystemId = fileSystemId,
                rootFolderUrn = rootFolderUrn,
            });

            return JsonConvert.SerializeObject(new { version = 2, fileSystemIdMetaData = inner });
        }

        /// <summary>
        /// Uses the same order as ResolveRootFolderId but without the SourceId fallback, so it
        /// returns an empty string when neither URN applies.
        /// </summary>
        internal static string ResolveRootFolderIdFromMetadata(string driveType, LegacyProjectMetadata metadata)
        {
            if (string.Equals(driveType, BIMDocsDriveType, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(metadata.OriginalProjectUrn))
            {
                return metadata.OriginalProjectUrn!;
            }

            if (!string.IsNullOrEmpty(metadata.RootFolderUrn))
            {
                return metadata.RootFolderUrn!;
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same two-level JSON layout as BuildFileSystemIdMetaData, but takes plain values
        /// instead of hub and project objects.
        /// </summary>
        internal static string BuildFileSystemIdMetaDataFromValues(
            string hubId,
            string projectId,
            string projectWebUrl,
            string? collectionId,
            string? rootFolderUrn,
            string? fileSystemId)
        {
            var inner = JsonConvert.SerializeObject(new
            {
                hubId = hubId,
                projectId = projectId,
                projectWebUrl = projectWebUrl,
                collectionId = collectionId,
                filesystemId = fileSystemId,
                rootFolderUrn = rootFolderUrn,
            });

            return JsonConvert.SerializeObject(new { version = 2, fileSystemIdMetaData = inner });
        }

        /// <summary>
        /// Subscriptions with no folders return an empty local path rather than their
        /// folder path.
        /// </summary>
        internal static string ResolveLocalPath(ISubscription subscription)
        {
            // Folders is enumerated once into a list only to count it. With at least one folder,
            // the subscription's relative folder path is returned unchanged, not combined with any
            // root.
            var folders = subscription.Folders.ToList();
            if (folders.Count < 1)
                return string.Empty;

            return ((RelativePath)subscription.SubscriptionFolderPath).Value;
        }

        /// <summary>
        /// Only forward slashes separate segments, so a URL using backslashes stays one segment and
        /// yields no ids.
        /// </summary>
        private static readonly char[] PathSeparators = { '/' };

        /// <summary>
        /// Only MissingL2FSReferenceException becomes (null, null) with a verbose log; any other
        /// exception from reading the reference propagates to the caller.
        /// </summary>
        internal static (string? CollectionId, string? FileSystemId) TryParseProjectL2FSReference(IProject project, ILogger? logger = null)
        {
            try
            {
                return ParseL2FSUrl(project.GetL2FSUrlReference());
            }
            catch (Melvitia.Common.Contracts.FileSystem.Common.MissingL2FSReferenceException)
            {
                logger?.Log(LogType.Verbose, "No L2FS reference for project {ProjectId}", project.Id.Value);
                return (null, null);
            }
        }

        /// <summary>
        /// Finds a "collections" or "filesystems" segment, in any case, and takes the segment after
        /// it: /hubs/h/collections/c1/filesystems/fs9 gives ("c1", "fs9"). A keyword in the last
        /// position is ignored, and if a keyword repeats, the later value wins.
        /// </summary>
        internal static (string? CollectionId, string? FileSystemId) ParseL2FSUrl(string? url)
        {
            if (string.IsNullOrEmpty(url))
                return (null, null);

            var segments = url.Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries);
            string? collectionId = null;
            string? fileSystemId = null;

            // The bound stops one short of the end so that segments[i + 1] always exists.
            for (int i = 0; i < segments.Length - 1; i++)
            {
                if (string.Equals(segments[i], "collections", StringComparison.OrdinalIgnoreCase))
                    collectionId = segments[i + 1];
                else if (string.Equals(segments[i], "filesystems", StringComparison.OrdinalIgnoreCase))
                    fileSystemId = segments[i + 1];
            }

            return (collectionId, fileSystemId);
        }
    }
}

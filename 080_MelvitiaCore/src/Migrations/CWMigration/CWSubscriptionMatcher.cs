/*
 * Matches a legacy subscription to a hub and project taken from collections supplied at
 * construction; the class only reads these collections. Match first parses metadata from the
 * subscription's last subscription folder, a JSON envelope whose Data member is itself a JSON
 * string. It then dispatches on DriveType to MatchFusion or MatchForma. Fusion compares the legacy
 * IDs directly with hub and project IDs, while Forma strips a "b." prefix from both sides and
 * compares against SourceId. Every outcome is a CWSubscriptionMatchResult, and failures reached
 * after parsing keep the parsed metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvitia.Core.Migrations.CWMigration
{
    /// <summary>
    /// Matches a legacy subscription's embedded metadata (hub ID, project ID)
    /// to a target CW hub/project from the migration service's in-memory caches.
    /// </summary>
    internal sealed class CWSubscriptionMatcher
    {
        /// <summary>
        /// Each lookup scans these collections with FirstOrDefault, so if several entries qualify,
        /// the first one in enumeration order wins.
        /// </summary>
        private readonly IReadOnlyCollection<IHub> _hubs;
        private readonly IReadOnlyCollection<IProject> _projects;
        private readonly ILogger _logger;

        /// <summary>
        /// Any null argument throws ArgumentNullException. Empty collections are accepted, and
        /// every match then fails at the hub lookup.
        /// </summary>
        internal CWSubscriptionMatcher(
            IReadOnlyCollection<IHub> hubs,
            IReadOnlyCollection<IProject> projects,
            ILogger logger)
        {
            _hubs = hubs ?? throw new ArgumentNullException(nameof(hubs));
            _projects = projects ?? throw new ArgumentNullException(nameof(projects));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Match one legacy subscription to a CW hub/project.
        /// Uses metadata embedded in the legacy subscription's last subscription folder.
        /// </summary>
        internal CWSubscriptionMatchResult Match(ISubscription legacySubscription)
        {
            _logger.Log(LogType.Debug, "Match: subscriptionId={SubscriptionId} driveType={DriveType}",
                legacySubscription.FolderId.UniqueId.Value, legacySubscription.DriveType);

            // Parsing runs before the drive type check, so an unparseable subscription reports the
            // parse failure even when its drive type is unsupported. That result has null
            // Metadata.
            var metadata = ParseProjectMetadata(legacySubscription);
            if (metadata == null)
            {
                return CWSubscriptionMatchResult.Failed(legacySubscription,
                    "Could not parse legacy subscription metadata");
            }

            _logger.Log(LogType.Debug, "Match: metadata parsed hubId={HubId} projectId={ProjectId}",
                metadata.HubId, metadata.ProjectId);

            // The comparison is ordinal and ignores case, so "autodesk.datasourcetype.fusion" also
            // takes the Fusion path. A null DriveType equals neither string and ends in the
            // unsupported branch.
            if (string.Equals(legacySubscription.DriveType, "Autodesk.DataSourceType.Fusion",
                StringComparison.OrdinalIgnoreCase))
            {
                return MatchFusion(legacySubscription, metadata);
            }

            if (string.Equals(legacySubscription.DriveType, "Autodesk.DataSourceType.BIMDocs",
                StringComparison.OrdinalIgnoreCase))
            {
                return MatchForma(legacySubscription, metadata);
            }

            // This uses Failed rather than FailedWithMetadata, so Metadata is null here even
            // though parsing succeeded.
            return CWSubscriptionMatchResult.Failed(legacySubscription,
                $"Unsupported drive type: {legacySubscription.DriveType}");
        }

        private CWSubscriptionMatchResult MatchFusion(ISubscription subscription, LegacyProjectMetadata metadata)
        {
            _logger.Log(LogType.Debug, "MatchFusion: looking up hub hubId={HubId}", metadata.HubId);

            // The Fusion hub ID is compared as stored, with no prefix trimming.
            var hub = _hubs.FirstOrDefault(h =>
                string.Equals(h.Id, metadata.HubId, StringComparison.OrdinalIgnoreCase));

            if (hub == null)
            {
                return CWSubscriptionMatchResult.FailedWithMetadata(subscription, metadata,
                    $"Fusion hub not found: {metadata.HubId}");
            }

            _logger.Log(LogType.Debug, "MatchFusion: hub found, looking up project projectId={ProjectId}", metadata.ProjectId);

            // The project must belong to the matched hub: its HubUrn must equal hub.Id. A project
            // with the same ID under a different hub is never chosen.
            var project = _projects.FirstOrDefault(p =>
                string.Equals(p.HubUrn, hub.Id, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(p.Id.Value, metadata.ProjectId, StringComparison.OrdinalIgnoreCase));

            if (project == null)
            {
                return CWSubscriptionMatchResult.FailedWithMetadata(subscription, metadata,
                    $"Fusion project not found: {metadata.ProjectId} in hub {metadata.HubId}");
            }

            _logger.Log(LogType.Debug, "MatchFusion: matched subscription {SubscriptionId} to CW project {CwProjectId}",
                subscription.FolderId.UniqueId.Value, project.Id.Value);
            return CWSubscriptionMatchResult.Matched(subscription, hub, project, metadata);
        }

        private CWSubscriptionMatchResult MatchForma(ISubscription subscription, LegacyProjectMetadata metadata)
        {
            // Trimming lets prefixed and unprefixed forms match, because both sides are trimmed.
            // For example, legacy "B.1234" and a SourceId of "1234" both reduce to "1234". HubId
            // is never null after parsing, so this call cannot throw.
            var legacyHubUuid = TrimBDotPrefix(metadata.HubId);
            _logger.Log(LogType.Debug, "MatchForma: looking up hub legacyHubId={HubId} strippedUuid={HubUuid}",
                metadata.HubId, legacyHubUuid);

            // The null check on SourceId comes first because TrimBDotPrefix calls StartsWith and
            // would throw on null.
            var hub = _hubs.FirstOrDefault(h =>
                h.SourceId != null && string.Equals(TrimBDotPrefix(h.SourceId), legacyHubUuid, StringComparison.OrdinalIgnoreCase));

            if (hub == null)
            {
                return CWSubscriptionMatchResult.FailedWithMetadata(subscription, metadata,
                    $"Forma hub not found: {metadata.HubId} (uuid: {legacyHubUuid})");
            }

            var legacyProjectUuid = TrimBDotPrefix(metadata.ProjectId);
            _logger.Log(LogType.Debug, "MatchForma: hub found cwHubId={CwHubId}, looking up project legacyProjectId={ProjectId} strippedUuid={ProjectUuid}",
                hub.Id, metadata.ProjectId, legacyProjectUuid);

            // The hub filter uses the matched hub's Id, not the legacy HubId. Only the SourceId
            // comparison uses the trimmed legacy project value.
            var project = _projects.FirstOrDefault(p =>
                string.Equals(p.HubUrn, hub.Id, StringComparison.OrdinalIgnoreCase) &&
                p.SourceId != null &&
                string.Equals(TrimBDotPrefix(p.SourceId), legacyProjectUuid, StringComparison.OrdinalIgnoreCase));

            if (project == null)
            {
                return CWSubscriptionMatchResult.FailedWithMetadata(subscription, metadata,
                    $"Forma project not found: {metadata.ProjectId} (uuid: {legacyProjectUuid}) in hub {metadata.HubId}");
            }

            _logger.Log(LogType.Debug, "MatchForma: matched subscription {SubscriptionId} to CW project {CwProjectId}",
                subscription.FolderId.UniqueId.Value, project.Id.Value);
            return CWSubscriptionMatchResult.Matched(subscription, hub, project, metadata);
        }

        /// <summary>
        /// Parse the project/hub metadata embedded in the legacy subscription's subscription folder.
        /// Returns the parsed <see cref="LegacyProjectMetadata"/> or null.
        /// </summary>
        private LegacyProjectMetadata ParseProjectMetadata(ISubscription subscription)
        {
            // If several folders are flagged as subscription folders, the last one in the sequence
            // supplies the metadata.
            var subFolder = subscription.Folders
                .LastOrDefault(f => f.IsSubscriptionFolder);
            if (subFolder == null)
            {
                _logger.Log(LogType.Warning,
                    "No subscription folder found for legacy subscription {SubscriptionId}",
                    subscription.FolderId.UniqueId.Value);
                return null;
            }

            // Metadata is an envelope whose Data member is a JSON string holding the project record
            string metaData = subFolder.Id.MetaData;
            // Whitespace-only metadata counts as empty and yields null, which makes Match fail.
            if (string.IsNullOrWhiteSpace(metaData))
            {
                _logger.Log(LogType.Warning,
                    "Empty metadata for legacy subscription {SubscriptionId}",
                    subscription.FolderId.UniqueId.Value);
                return null;
            }

            try
            {
                // Unwrap envelope: outer.Data is a JSON string containing the actual project record
                var outerObj = JObject.Parse(metaData);
                // A missing Data member gives null through the null-conditional operator and lands
                // in the empty check below.
                var dataString = outerObj["Data"]?.Value<string>();
                if (string.IsNullOrWhiteSpace(dataString))
                {
                    _logger.Log(LogType.Warning,
                        "Empty Data envelope in legacy subscription metadata for {SubscriptionId}",
                        subscription.FolderId.UniqueId.Value);
                    return null;
                }

                var innerObj = JObject.Parse(dataString ?? string.Empty);
                // Every missing key becomes an empty string, so no property of the result is null.
                // For example, an inner record without ProjectId produces ProjectId "", which then
                // matches no project in MatchFusion.
                return new LegacyProjectMetadata
                {
                    HubId = innerObj["HubId"]?.Value<string>() ?? string.Empty,
                    ProjectId = innerObj["ProjectId"]?.Value<string>() ?? string.Empty,
                    ProjectWebUrl = innerObj["ProjectWebUrl"]?.Value<string>() ?? string.Empty,
                    CollectionId = innerObj["CollectionId"]?.Value<string>() ?? string.Empty,
                    FileSystemId = innerObj["FileSystemId"]?.Value<string>() ?? string.Empty,
                    RootFolderUrn = innerObj["RootFolderUrn"]?.Value<string>() ?? string.Empty,
                    OriginalProjectUrn = innerObj["OriginalProjectUrn"]?.Value<string>() ?? string.Empty,
                };
            }
            catch (JsonException ex)
            {
                // Malformed JSON in either the envelope or the inner record is caught here and
                // turned into a null result instead of escaping Match.
                _logger.Log(LogType.Warning,
                    "Failed to parse legacy subscription metadata for {SubscriptionId}: {Error}",
                    subscription.FolderId.UniqueId.Value, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Removes at most one leading "b.", ignoring case. For example, "b.x" and "B.x" give "x",
        /// "b." gives "", "b.b.x" gives "b.x", and "bx" is returned unchanged. A null argument
        /// throws, so callers must check for null first, as MatchForma does for SourceId.
        /// </summary>
        internal static string TrimBDotPrefix(string id)
        {
            return id.StartsWith("b.", StringComparison.OrdinalIgnoreCase)
                ? id.Substring(2)
                : id;
        }
    }
}

/*
 * Read-only view of user settings. It covers connectivity and forced-offline state with the
 * offline start time, updater display tracking, requested and current workspace, last known user
 * id, upload-with-references preferences and the last run version.
 */
using Melvitia.Common.Utilities.Net;
using System;

namespace Melvitia.Core
{
    public interface IReadOnlyUserSettings
    {
        ConnectivityState ConnectivityState { get; }
        bool IsForcedOffline { get; }
        DateTime OfflineStartTimeUtc { get; }
        DateTime LastUpdaterDisplayTime { get; }
        Guid LastUpdaterDisplayFingerprint { get; }

        string UserRequestedWorkspace { get; }
        string CurrentWorkspace { get; }
        string LastKnownUserId { get; }
        bool AlwaysUploadWithReferences { get; }
        /// <summary>
        /// This is a ushort, so the remaining count ranges from 0 to 65535.
        /// </summary>
        ushort AlwaysUploadNotificationCountRemaining { get; }
        bool IncludeSubFoldersWhenAutoResolvingMissingReferences { get; }
        string LastRunVersion { get; }
    }
}

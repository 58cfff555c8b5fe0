using Melvitia.Common.Utilities.Net;
using System;

namespace Melvitia.Core
{
    /// <summary>
    /// Writable view of the user settings; the members marked "new" add setters to the read-only
    /// members they hide.
    /// </summary>
    public interface IUserSettings : IReadOnlyUserSettings
    {
        /// <summary>
        /// The current conenctivity status. Updated on startup and every time the connectivity state changes. 
        /// </summary>
        new ConnectivityState ConnectivityState { get; set; }

        /// <summary>
        /// Should we enforce offline mode? If true, we should not be sending any network requests to transition to online. 
        /// </summary>
        new bool IsForcedOffline { get; set; }

        /// <summary>
        /// What time did we enter offline, so that we can do limited offline sessions?
        /// </summary>
        new DateTime OfflineStartTimeUtc { get; set; }

        /// <summary>
        /// When did we last display the data panel? Used for updates. 
        /// </summary>
        new DateTime LastUpdaterDisplayTime { get; set; }


        /// <summary>
        /// Unique ID for the updater fingerprint at the time of the last data panel/updater launch. 
        /// </summary>
        new Guid LastUpdaterDisplayFingerprint { get; set; }

        /// <summary>
        /// The workspace requested by the user last
        /// </summary>
        new string UserRequestedWorkspace { get; set; }

        /// <summary>
        /// Current workspace or last known workspace.
        /// If <see cref="UserRequestedWorkspace"/> != null, the user currently request this workspace.
        /// </summary>
        new string CurrentWorkspace { get; set; }

        /// <summary>
        /// The last known user id.
        /// A read-only user setting that is initialized with the configured identity from the IIdentityService/ConfiguredIdentity.
        /// </summary>
        new string LastKnownUserId { get; set; }

        /// <summary>
        /// Enables a preference to always upload with references when files with references are dragged into g-drive
        /// </summary>
        bool AlwaysUploadWithReferences { get; set; }

        /// <summary>
        /// Count of remaining notification for the notification "This preference will be used for configured number 
        /// of successive uploads and then automatically switch back to prompting for for references upload. to 57656
        /// </summary>
        ushort AlwaysUploadNotificationCountRemaining { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether the auto-resolve reference in Local Data (for Jobs or Uploads) should include the selected folder's subfolders.
        /// </summary>
        bool IncludeSubFoldersWhenAutoResolvingMissingReferences { get; set; }

        /// <summary>
        /// This is the last version of the app which was ran.
        /// </summary>
        string LastRunVersion { get; set; }
    }
}

using System;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities.Net;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// The user settings over the tray's Settings.Default; every assignment is saved at once.
    /// </summary>
    internal sealed class UserSettings : IUserSettings
    {
        private readonly ISettingsSaver _settingsSaver;

        public UserSettings(ISettingsSaver settingsSaver)
        {
            _settingsSaver = settingsSaver;
        }

        public ConnectivityState ConnectivityState
        {
            get => Settings.Default.ConnectivityState;
            set => Set(() => Settings.Default.ConnectivityState = value);
        }

        public bool IsForcedOffline
        {
            get => Settings.Default.IsForcedOffline;
            set => Set(() => Settings.Default.IsForcedOffline = value);
        }

        public DateTime OfflineStartTimeUtc
        {
            get => Settings.Default.OfflineStartTimeUtc;
            set => Set(() => Settings.Default.OfflineStartTimeUtc = value);
        }

        public DateTime LastUpdaterDisplayTime
        {
            get => Settings.Default.LastUpdaterDisplayTime;
            set => Set(() => Settings.Default.LastUpdaterDisplayTime = value);
        }

        public Guid LastUpdaterDisplayFingerprint
        {
            get => Settings.Default.LastUpdaterDisplayFingerprint;
            set => Set(() => Settings.Default.LastUpdaterDisplayFingerprint = value);
        }

        public string UserRequestedWorkspace
        {
            get => Settings.Default.UserRequestedWorkspace;
            set => Set(() => Settings.Default.UserRequestedWorkspace = value);
        }

        public string CurrentWorkspace
        {
            get => Settings.Default.CurrentWorkspaceV2;
            set => Set(() => Settings.Default.CurrentWorkspaceV2 = value);
        }

        public string LastKnownUserId
        {
            get => Settings.Default.LastKnownUserId;
            set => Set(() => Settings.Default.LastKnownUserId = value);
        }

        public bool AlwaysUploadWithReferences
        {
            get => Settings.Default.AlwaysUploadWithReferences;
            set => Set(() => Settings.Default.AlwaysUploadWithReferences = value);
        }

        public ushort AlwaysUploadNotificationCountRemaining
        {
            get => Settings.Default.AlwaysUploadNotificationCountRemaining;
            set => Set(() => Settings.Default.AlwaysUploadNotificationCountRemaining = value);
        }

        public bool IncludeSubFoldersWhenAutoResolvingMissingReferences
        {
            get => Settings.Default.IncludeSubFoldersWhenAutoResolvingMissingReferences;
            set => Set(() => Settings.Default.IncludeSubFoldersWhenAutoResolvingMissingReferences = value);
        }

        public string LastRunVersion
        {
            get => Settings.Default.LastRunVersion;
            set => Set(() => Settings.Default.LastRunVersion = value);
        }

        private void Set(Action assign)
        {
            assign();
            _settingsSaver.Save();
        }
    }
}

/*
 * Reports the state of a version-based, blocking migration that needs an authenticated user,
 * keeping one MigrationStatus per drive type in the application settings. Per-drive lookups and
 * the started check go through the accessor map. The combined MigrationStatus property and
 * MarkUnknownDrivesAsPending read the two settings directly. Marking unknown drives as pending
 * writes to Settings.Default and persists the change through the injected saver, so later reads of
 * any member see the new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Core.Migrations;

namespace Melvitia.Applications.Tray.Migrations
{
    internal sealed class CWMigrationConfiguration : ICWMigrationConfiguration
    {
        /// <summary>
        /// Each entry is a delegate that reads Settings.Default on every call, so results follow
        /// the current settings rather than values captured when the class loads. A drive type
        /// added here is picked up by GetMigrationStatusByDrive and HasAnyDriveMigrationStarted,
        /// but not by GetMigrationStatus or MarkUnknownDrivesAsPending, which name the two settings
        /// themselves.
        /// </summary>
        private static readonly Dictionary<string, Func<MigrationStatus>> DriveTypeToStatusAccessor = new Dictionary<string, Func<MigrationStatus>>
        {
            {
                "Autodesk.DataSourceType.BIMDocs", () => Settings.Default.CWMigrationStatus_Forma
            },
            {
                "Autodesk.DataSourceType.Fusion", () => Settings.Default.CWMigrationStatus_Fusion
            }
        };

        private readonly ISettingsSaver _settingsSaver;

        public CWMigrationConfiguration(
            ISettingsSaver settingsSaver)
        {
            _settingsSaver = settingsSaver;
        }

        public bool IsVersionBasedMigration
        {
            get
            {
                return true;
            }
        }

        public Version TargetVersion
        {
            get
            {
                return new Version(2027, 2);
            }
        }

        public bool RequiresAuthenticated
        {
            get
            {
                return true;
            }
        }

        public MigrationStatus MigrationStatus
        {
            get
            {
                return GetMigrationStatus();
            }
        }

        public bool IsBlocking => true;

        public MigrationStatus GetMigrationStatusByDrive(string driveType)
        {
            // Keys match with the dictionary's default ordinal, case-sensitive comparison, so any
            // other key, including one with different casing, yields Unknown; a null key makes
            // TryGetValue throw.
            if (DriveTypeToStatusAccessor.TryGetValue(driveType, out Func<MigrationStatus> migrationStatusAccessor))
            {
                return migrationStatusAccessor();
            }

            return MigrationStatus.Unknown;
        }

        /// <summary>
        /// True as soon as one drive reads Failed, Pending or Completed; if every drive reads
        /// Unknown or any other value, the result is false.
        /// </summary>
        public bool HasAnyDriveMigrationStarted()
        {
            return DriveTypeToStatusAccessor.Values.Any(
                accessor =>
                {
                    var migrationStatus = accessor();
                    return migrationStatus == MigrationStatus.Failed
                           || migrationStatus == MigrationStatus.Pending
                           || migrationStatus == MigrationStatus.Completed;
                });
        }

        public void MarkUnknownDrivesAsPending()
        {
            // The save runs once and only when at least one drive changed, so calling this again
            // after both drives have left Unknown writes nothing.
            bool updateSettings = false;
            if (Settings.Default.CWMigrationStatus_Forma == MigrationStatus.Unknown)
            {
                Settings.Default.CWMigrationStatus_Forma = MigrationStatus.Pending;
                updateSettings = true;
            }

            if (Settings.Default.CWMigrationStatus_Fusion == MigrationStatus.Unknown)
            {
                Settings.Default.CWMigrationStatus_Fusion = MigrationStatus.Pending;
                updateSettings = true;
            }

            if (updateSettings)
            {
                _settingsSaver.Save();
            }
        }

        /// <summary>
        /// Failed wins over Pending, and Completed needs both drives. For example, Failed with
        /// Pending gives Failed, Completed with Pending gives Pending, and Completed with Unknown
        /// falls through to Unknown.
        /// </summary>
        private static MigrationStatus GetMigrationStatus()
        {
            MigrationStatus migrationStatusForFormaDrive = Settings.Default.CWMigrationStatus_Forma;
            MigrationStatus migrationStatusForFusionDrive = Settings.Default.CWMigrationStatus_Fusion;

            if (migrationStatusForFormaDrive == MigrationStatus.Failed
                || migrationStatusForFusionDrive == MigrationStatus.Failed)
            {
                return MigrationStatus.Failed;
            }

            if (migrationStatusForFormaDrive == MigrationStatus.Pending
                || migrationStatusForFusionDrive == MigrationStatus.Pending)
            {
                return MigrationStatus.Pending;
            }

            if (migrationStatusForFormaDrive == MigrationStatus.Completed
                && migrationStatusForFusionDrive == MigrationStatus.Completed)
            {
                return MigrationStatus.Completed;
            }

            return MigrationStatus.Unknown;
        }
    }
}

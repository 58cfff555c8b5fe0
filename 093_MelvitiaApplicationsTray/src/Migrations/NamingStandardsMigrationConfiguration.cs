/*
 * Describes a non-blocking, version-based migration that needs an authenticated user and reads its
 * status from a string in the application settings.
 */
using System;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Core.Migrations;

namespace Melvitia.Applications.Tray.Migrations
{
    internal class NamingStandardsMigrationConfiguration : INamingStandardsMigrationConfiguration
    {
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
                return new Version(16, 15);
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
                // The status is stored as a string. An empty or unparsable value falls back to
                // Unknown.
                if (Enum.TryParse(
                    Settings.Default.NamingStandardsMigrationStatus,
                    out MigrationStatus migrationStatus))
                {
                    // Enum.TryParse is case-sensitive here, so the stored text must match a member
                    // name's casing exactly to avoid the Unknown fallback.
                    return migrationStatus;
                }

                return MigrationStatus.Unknown;
            }
        }

        public bool IsBlocking => false;
    }
}

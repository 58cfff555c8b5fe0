using System;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Core.Migrations;
using Melvitia.RemoteFileSystem.Contracts;
using Xunit;

namespace Melvitia.Core.Tests
{
    /// <summary>Which migrations the migrations manager runs.</summary>
    public sealed class MigrationsManagerTests
    {
        [Fact]
        public void A_migration_with_no_status_yet_runs_when_the_last_used_version_is_older_than_its_target()
        {
            var manager = new MigrationsManager(NoOpLogger.Instance, AnsweringStandIn.Create<ISyncManager>(), AnsweringStandIn.Create<IAuthenticator>(),
                AnsweringStandIn.Create<IMigrationVersionChecker>((nameof(IMigrationVersionChecker.IsLastUsedVersionSmaller), _ => true)),
                Array.Empty<ISubscriptionsMigrator>());
            var configuration = AnsweringStandIn.Create<IMigrationConfiguration>(
                ("get_" + nameof(IMigrationConfiguration.MigrationStatus), _ => MigrationStatus.Unknown),
                ("get_" + nameof(IMigrationConfiguration.IsVersionBasedMigration), _ => true),
                ("get_" + nameof(IMigrationConfiguration.TargetVersion), _ => new Version(16, 15)));

            Assert.True(manager.IsMigrationRequired(configuration));
        }
    }
}

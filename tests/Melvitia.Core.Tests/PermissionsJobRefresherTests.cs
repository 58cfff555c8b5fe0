using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.JobErrorManager;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Permissions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class PermissionsJobRefresherTests
    {
        private static ISubscriptionInfo Project(string driveType)
        {
            var hub = new SubscriptionFolder("acc", new FileSystemId("hub-" + driveType, "h"), new FileSystemName("Hub"), "Hub", false);
            var project = new SubscriptionFolder("acc", new FileSystemId("project-" + driveType, "p"), new FileSystemName("Project"), "Project", true, hub.Id);
            var subscription = new SubscriptionFactory().CreateInitialSubscription(driveType, new ISubscriptionFolder[] { hub, project });
            return AnsweringStandIn.Create<ISubscriptionInfo>(("get_Subscription", _ => subscription));
        }

        [Fact]
        public async Task After_startup_the_unapplied_permissions_of_each_drive_type_are_replayed()
        {
            EventHandler settled = null;
            var settledEvents = AnsweringStandIn.Create<IStartupScanSettledEvents>(
                ("add_StartupScanSettled", args => settled += (EventHandler)args[0]));
            var replayed = new List<string>();
            var permissions = AnsweringStandIn.Create<IPermissionsManager>(("GetUnappliedFolderIdsAsync", args =>
            {
                replayed.Add((string)args[0]);
                return Task.FromResult<IReadOnlyCollection<string>>(Array.Empty<string>());
            }));
            var refresher = new PermissionsJobRefresher(AnsweringStandIn.Create<IPermissionsChangedTracker>(), permissions,
                AnsweringStandIn.Create<IPermissionsJobFactory>(), AnsweringStandIn.Create<IJobProcessor>(), settledEvents,
                AnsweringStandIn.Create<IJobErrorManager>(), NoOpLogger.Instance);
            var subscriptions = new Dictionary<IFolderRelativePath, ISubscriptionInfo>
            {
                [new FolderRelativePath(@"Docs\Project")] = Project("Docs"),
                [new FolderRelativePath(@"Fusion\Project")] = Project("Fusion"),
            };
            // Paused, so each refresh does the startup replay and creates no job.
            var services = AnsweringStandIn.Create<ISyncManagerServicesForJobRefresher>(
                ("GetSubscriptions", _ => subscriptions), ("get_Paused", _ => true));
            settled(null, EventArgs.Empty);

            await refresher.RefreshJobsAsync(services, "Docs", CancellationToken.None);
            await refresher.RefreshJobsAsync(services, "Fusion", CancellationToken.None);
            await refresher.RefreshJobsAsync(services, "Docs", CancellationToken.None);

            Assert.Equal(new[] { "Docs", "Fusion" }, replayed);
        }
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class ResubscribeProjectJobTests
    {
        [Fact]
        public async Task A_resubscribe_job_waiting_for_its_first_sync_stops_when_cancelled()
        {
            var hub = new SubscriptionFolder("acc", new FileSystemId("hub-1", "h"), new FileSystemName("Hub"), "Hub", false);
            var project = new SubscriptionFolder("acc", new FileSystemId("project-1", "p"), new FileSystemName("Project"), "Project", true, hub.Id);
            var subscription = new SubscriptionFactory().CreateInitialSubscription("acc", new ISubscriptionFolder[] { hub, project });
            var locator = AnsweringStandIn.Create<IVirtualFileSystemLocator>(("WaitForMountedDrive", _ => Task.FromResult(true)));
            var job = new ResubscribeProjectJob(new SyncEngine.ObjectHash("hash-1"), subscription,
                new RemoteSubscriptionListener("acc", AnsweringStandIn.Create<IRemoteSubscriptionActions>()),
                AnsweringStandIn.Create<IRemoteFileSystem>(), locator, (driveType, folderId) => subscription,
                AnsweringStandIn.Create<IRemotePermissionsConsumer>());
            job.Queue();
            job.PrepareToRun();

            // The listener never reports, so only the cancellation can end the wait.
            using var cancellation = new CancellationTokenSource(TimeSpan.FromMilliseconds(200));
            var run = Task.Run(() => job.RunAsync(cancellation.Token));

            Assert.Same(run, await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(10))));
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => run);
        }
    }
}

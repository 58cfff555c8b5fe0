using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Service;
using Melvitia.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// A subscription whose sync token the server can't continue from is reset and resubscribed, on the tray's own container
/// (its Fusion drive, storage and job processor) and the cloud stand-in.
/// </summary>
[Collection(nameof(TrayFixture))]
public sealed class SubscriptionResetTests
{
    private const string Fusion = "Autodesk.DataSourceType.Fusion";
    private readonly TrayFixture _tray;

    public SubscriptionResetTests(TrayFixture tray)
    {
        _tray = tray;
    }

    [Fact]
    public async Task A_sync_from_a_token_the_server_never_issued_resets_the_subscription_and_the_resubscribe_lists_the_project_again()
    {
        var bridge = await BridgeProjectSeed.SeedAsync(_tray.Server.BaseAddress, "c2", "fs2");
        var hubSeed = await DriveJobsTests.SeedAsync(_tray, "cw/hubs", new { hubName = "Bridge hub", source = "fusion" });
        await DriveJobsTests.SeedAsync(_tray, "cw/projects", new { projectName = "Bridge", hubUrn = (string)hubSeed["id"], source = "fusion", sourceId = bridge.RootId, l2fsUrl = bridge.L2fsUrl });
        var provider = _tray.Provider;
        await provider.GetRequiredService<ILoginManager>().InitializeAsync();
        // The engine's start hands the server core, which Mono can't build (072's Registrar reads WindowsIdentity.User), to
        // the bridge the sync status reads as online: one answering online stands in for it.
        provider.GetRequiredService<MelvitiaServicesBridge>().Initialize(AnsweringStandIn.Create<IMelvitiaServices>((nameof(IMelvitiaServices.IsOnline), _ => true)));
        var drive = provider.GetRequiredService<IRemoteFileSystemResolver>().GetRemoteFileSystem(Fusion);
        var hub = (await drive.GetChildrenAsync(new ExecutionContext(), drive.RootFolderId, CancellationToken.None)).Items.Single(h => h.Name.Value == "Bridge hub");
        var project = (await drive.GetChildrenAsync(new ExecutionContext(), hub.Id, CancellationToken.None)).Items.Single();
        // The subscription as stored after earlier syncs, with a token the stand-in never issued (as after a server reset).
        var subscription = provider.GetRequiredService<ISubscriptionFactory>().CreateSubscription(Fusion, new ISubscriptionFolder[]
        {
            new SubscriptionFolder(Fusion, hub.Id, hub.Name, hub.DisplayName, false),
            new SubscriptionFolder(Fusion, project.Id, project.Name, project.DisplayName, true, hub.Id),
        }, SubscriptionState.Subscribed, syncToken: "999");
        var storage = provider.GetRequiredService<ISubscriptionManagerLockedStorage>();
        using (var locked = storage.Lock(CancellationToken.None, "test"))
        {
            locked.Resource.AddOrUpdate(subscription);
        }
        // Mono can't mount the drive (its sync-root registrar reads WindowsIdentity.User): the resubscribe job's wait for the
        // mounted drive is answered when the test says so.
        var mounted = new TaskCompletionSource<bool>();
        var manager = ActivatorUtilities.CreateInstance<SubscriptionManager>(provider,
            AnsweringStandIn.Create<IVirtualFileSystemLocator>((nameof(IVirtualFileSystemLocator.WaitForMountedDrive), _ => mounted.Task)));
        var listed = new TaskCompletionSource<ISyncResponse>();
        manager.SubscriptionProcessed += (s, e) => { if (e.Subscription.FolderId.Equals(project.Id)) listed.TrySetResult(e.SyncResponse); };
        var resubscribed = new TaskCompletionSource<JobEndedEventArgs>();
        provider.GetRequiredService<IJobProcessor>().JobEnded += (s, e) => { if (e.Job is ResubscribeProjectJob && e.Job.Subscription.FolderId.Equals(project.Id)) resubscribed.TrySetResult(e); };

        try
        {
            // The engine's start picks the stored subscription up with its token.
            var update = manager.UpdateExistingSubscriptionsAsync(CancellationToken.None);
            Assert.Same(update, await Task.WhenAny(update, Task.Delay(TimeSpan.FromSeconds(30))));

            Assert.Equal(SubscriptionState.ResubscribePending, manager.GetAll().Single(s => s.FolderId.Equals(project.Id)).State);
            mounted.SetResult(true);
            Assert.Same(resubscribed.Task, await Task.WhenAny(resubscribed.Task, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Null(resubscribed.Task.Result.Error);
            Assert.Equal(SubscriptionState.Subscribed, manager.GetAll().Single(s => s.FolderId.Equals(project.Id)).State);
            var response = await listed.Task;
            Assert.Equal(new[] { "Drawings" }, response.CurrentFolders.Select(f => f.Name.Value));
            Assert.Equal(new[] { "bridge-notes.txt", "plan.txt" }, response.CurrentFiles.Select(f => f.Name.Value).OrderBy(n => n));
        }
        finally
        {
            mounted.TrySetResult(false);
            using (var locked = storage.Lock(CancellationToken.None, "test"))
            {
                locked.Resource.Delete(Fusion, project.Id);
            }
            await drive.CancelRemoteFileSystemSubscriberAsync(project.Id);
        }
    }
}

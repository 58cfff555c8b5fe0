using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Migrations.CWMigration;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// A server change reaches a subscribed project's folder in the drive, through 080's listener, subscription manager and
/// sync manager as a drive's scope of the tray's container joins them.
/// </summary>
[Collection(nameof(TrayFixture))]
public sealed class RemoteUpdateTests
{
    private const string Docs = "Autodesk.DataSourceType.BIMDocs";
    private static readonly DateTimeOffset Time = new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.Zero);
    private readonly TrayFixture _tray;

    public RemoteUpdateTests(TrayFixture tray)
    {
        _tray = tray;
    }

    private static RemoteFile File(string id, FileSystemId parent, string name) =>
        new RemoteFile(new FileSystemId(id, "f"), parent, new FileSystemName(name), 5, 1, FileLockInformation.UnsupportedLockInformation, Time, Time);

    private static SyncResponse Response(FileSystemId top, SyncResponseType type, IRemoteFile[] files, IRemoteFolder[] folders) =>
        new SyncResponse(top, files, Array.Empty<FileSystemId>(), folders, Array.Empty<FileSystemId>(), type);

    [Fact]
    public async Task A_server_update_that_adds_a_file_is_applied_to_the_drive_with_no_local_activity_after_it()
    {
        var provider = _tray.Provider;
        await provider.GetRequiredService<ILoginManager>().InitializeAsync();
        using var scope = provider.CreateScope();
        var workspace = Path.Combine(Path.GetTempPath(), "remote-update-" + Guid.NewGuid().ToString("N"));
        scope.ServiceProvider.GetRequiredService<VirtualFileSystemConfigurationInitializer>().Initialize(Guid.NewGuid(), "Docs", new FolderPath(workspace),
            new FilePath(Path.Combine(workspace, "docs.ico")), Docs, "docs", VirtualFileSystemType.None);
        // The drive's placeholders (072's Cloud Files router) need its sync root, whose registrar Mono can't build: the
        // items the engine places in the drive are recorded.
        var placed = new ConcurrentQueue<string>();
        Task<IApplyToDiskResult> Place(IRemoteFileSystemItem item)
        {
            placed.Enqueue(item.Name.Value);
            return Task.FromResult(ApplyToDiskResult.SuccessResult);
        }
        var drive = AnsweringStandIn.Create<IRemoteFileSystemChangeNotifier>(
            (nameof(IRemoteFileSystemChangeNotifier.OnFolderCreatedAsync), a => Place((IRemoteFileSystemItem)a[1])),
            (nameof(IRemoteFileSystemChangeNotifier.OnFileCreatedAsync), a => Place((IRemoteFileSystemItem)a[1])),
            (nameof(IRemoteFileSystemChangeNotifier.OnItemsCreatedAsync), a => Task.FromResult(((IEnumerable<IRemoteFileSystemItem>)a[1]).ToDictionary(i => i, i => Place(i).Result))));
        var subscriptions = ActivatorUtilities.CreateInstance<SubscriptionManager>(provider);
        var applier = ActivatorUtilities.CreateInstance<RemoteToLocalWorkspaceChangeApplier>(scope.ServiceProvider, drive);
        // Two more host limits on the scope's way: the CW store migrator needs the sync-root registrar, and the job
        // factory the rename wizard (WPF); neither is on this path.
        var jobs = ActivatorUtilities.CreateInstance<JobFactory>(scope.ServiceProvider, AnsweringStandIn.Create<IRenameWizardPresenter>());
        var refresher = ActivatorUtilities.CreateInstance<SyncJobRefresher>(scope.ServiceProvider, jobs);
        using var sync = ActivatorUtilities.CreateInstance<SyncManager>(scope.ServiceProvider, drive, applier, subscriptions,
            AnsweringStandIn.Create<ICWMigrator>(), new IJobRefresher[] { refresher });
        var refreshed = new SemaphoreSlim(0);
        sync.RefreshJobsCompleted += () => refreshed.Release();

        var hub = new SubscriptionFolder(Docs, new FileSystemId("hub-r", "h"), new FileSystemName("Ridge hub"), "Ridge hub", false);
        var top = new FileSystemId("top-r", "t");
        var project = new SubscriptionFolder(Docs, top, new FileSystemName("Ridge"), "Ridge", true, hub.Id);
        var storage = provider.GetRequiredService<ISubscriptionManagerLockedStorage>();
        using (var locked = storage.Lock(CancellationToken.None, "test"))
        {
            locked.Resource.AddOrUpdate(provider.GetRequiredService<ISubscriptionFactory>().CreateSubscription(Docs, new ISubscriptionFolder[] { hub, project }, SubscriptionState.SubscribeInProgress));
        }
        var projectFiles = new RemoteFolder(new FileSystemId("pf-r", "d"), top, new FileSystemName("Project Files"), "Project Files", Time, Time);
        var listener = new RemoteSubscriptionListener(Docs, subscriptions);
        try
        {
            await sync.InitializeAsync();
            await sync.StartSyncingAsync();
            // The first sync, and the job refresh that follows its apply.
            await listener.ConsumeSyncResponseAsync(Response(top, new SyncResponseType.Full("1", SyncResponseType.Full.Reason.FirstSync),
                new IRemoteFile[] { File("hello-r", projectFiles.Id, "hello.txt") }, new IRemoteFolder[] { projectFiles }), CancellationToken.None);
            Assert.True(await refreshed.WaitAsync(TimeSpan.FromSeconds(30)));
            Assert.Contains("hello.txt", placed);

            // A later poll brings a file another user added; nothing changes locally after it.
            await listener.ConsumeSyncResponseAsync(Response(top, new SyncResponseType.Incremental("2"),
                new IRemoteFile[] { File("remote-r", projectFiles.Id, "remote.txt") }, Array.Empty<IRemoteFolder>()), CancellationToken.None);
            for (var i = 0; i < 30 && !placed.Contains("remote.txt"); i++)
            {
                await Task.Delay(500);
            }

            Assert.Contains("remote.txt", placed);
        }
        finally
        {
            await sync.StopSyncingAsync();
            using var locked = storage.Lock(CancellationToken.None, "test");
            locked.Resource.Delete(Docs, top);
        }
    }
}

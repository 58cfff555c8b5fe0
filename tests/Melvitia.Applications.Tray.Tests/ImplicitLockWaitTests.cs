using System;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using CloudFileApi;
using DesktopConnector.Automation.Sdk.Proxies;
using DesktopConnector.Automation.Sdk.Server;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.CloudFileApi;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// The automation SDK's waits for an implicit lock, an unlock and an access without a lock, ending on what the engine's
/// lock manager and lock tracker report through the tray's automation notifications.
/// </summary>
[Collection(nameof(TrayFixture))]
public class ImplicitLockWaitTests
{
    private readonly TrayFixture _tray;

    public ImplicitLockWaitTests(TrayFixture tray)
    {
        _tray = tray;
    }

    private static async Task AssertEnds(Task wait)
    {
        Assert.Same(wait, await Task.WhenAny(wait, Task.Delay(TimeSpan.FromSeconds(10))));
        await wait;
    }

    [Fact]
    public Task The_waits_end_on_the_lock_managers_and_the_lock_trackers_notifications() => Task.Run(async () =>
    {
        var notifications = _tray.Provider.GetRequiredService<IAutomationNotifications>();
        var server = _tray.Provider.GetRequiredService<AutomationServerImplementation>();
        var manager = new ImplicitLockManager(AnsweringStandIn.Create<IImplicitLocker>(), AnsweringStandIn.Create<IVirtualFileSystemDispatcher>(),
            NoOpLogger.Instance, AnsweringStandIn.Create<ISyncStatusEnabled>(), AnsweringStandIn.Create<IAuthenticator>(), notifications);
        var tracker = new LockTracker(AnsweringStandIn.Create<ILockCheck>((nameof(ILockCheck.ShouldGetProcessesUsingFile), _ => (bool?)false)),
            AnsweringStandIn.Create<ILockPathFilter>(), notifications, NoOpLogger.Instance,
            AnsweringStandIn.Create<ILockingRuleProvider>((nameof(ILockingRuleProvider.GetLockingRule), _ => AnsweringStandIn.Create<ILockingRule>())));
        const string path = @"C:\Workspace\Project\model.dwg";
        Task Wait(ImplicitLockEventType lockEvent) =>
            server.WaitForImplicitLockAsync(new WaitForImplicitLockRequest { FilePath = path, LockEvent = lockEvent });
        try
        {
            var locked = Wait(ImplicitLockEventType.LockObtained);
            manager.AcquireImplicitLock(new FilePath(path), new ProcessInfo(@"C:\Program Files\Autodesk\acad.exe", 42));
            await AssertEnds(locked);

            var unlocked = Wait(ImplicitLockEventType.LockReleased);
            manager.ReleaseImplicitLock(new FilePath(path));
            await AssertEnds(unlocked);

            var notLocked = Wait(ImplicitLockEventType.NoLockOccurred);
            tracker.UpdateLocks(path);
            await AssertEnds(notLocked);
        }
        finally
        {
            await manager.ShutdownAsync();
        }
    });
}

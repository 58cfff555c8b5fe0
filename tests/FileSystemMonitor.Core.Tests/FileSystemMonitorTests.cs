using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using EaseFilter.CommonObjects;
using Xunit;
using EaseFilter.FilterControl;
using FileSystemMonitor.Core.Internal;

namespace FileSystemMonitor.Core.Tests;

// The monitor is one per process; these tests share it and run one after another.
public sealed class FileSystemMonitorTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "fsm-" + Guid.NewGuid().ToString("N"));
    private Process _desktopShell;
    private readonly Callback _callback = new Callback();
    private readonly BlockingCollection<ObjectEventArgs> _events = new BlockingCollection<ObjectEventArgs>();
    private readonly FileSystemMonitorSingleton _monitor;

    private sealed class Callback : IMonitoredObjectEventNotification
    {
        public readonly BlockingCollection<ObjectEventArgs> Events = new BlockingCollection<ObjectEventArgs>();

        public void ObjectEventOccurred(ObjectEventArgs args) => Events.Add(args);
    }

    public FileSystemMonitorTests()
    {
        Directory.CreateDirectory(_root);

        // The monitor reads FileSystemMonitorConfig.v3.xml from the working folder at its creation.
        File.WriteAllText(Path.Combine(_root, "FileSystemMonitorConfig.v3.xml"),
            "<FileSystemMonitorConfig><Processes><Global><Filters FileExtensions=\".tmp\" /></Global></Processes></FileSystemMonitorConfig>");
        Directory.SetCurrentDirectory(_root);

        // A user counts as logged on while they run the desktop shell (explorer); here a short-lived
        // process of that name stands for it.
        File.Copy("/bin/sleep", Path.Combine(_root, "explorer"));
        _desktopShell = StartDesktopShell();

        _monitor = FileSystemMonitorSingleton.Instance;
        _monitor.ObjectEvent += OnObjectEvent;
        _monitor.Start();
        _monitor.SetMonitorFolders(FileSystemMonitorSingleton.ValidateCallingProcess(Process.GetCurrentProcess().Id),
            new[] { new MonitorFolder(Path.Combine(_root, "work"), true, _callback) });
    }

    public void Dispose()
    {
        _monitor.ObjectEvent -= OnObjectEvent;
        FileSystemMonitorSingleton.DisposeInstance(true);
        _desktopShell.Kill();
        _desktopShell.Dispose();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(_root, true);
    }

    private Process StartDesktopShell() =>
        Process.Start(new ProcessStartInfo(Path.Combine(_root, "explorer"), "120") { UseShellExecute = false });

    private void OnObjectEvent(object sender, ObjectEventArgs e) => _events.Add(e);

    private static FilterAPI.MessageSendData Message(FilterAPI.MessageType type, string path) => new FilterAPI.MessageSendData
    {
        MessageType = (uint)type,
        ProcessId = (uint)Process.GetCurrentProcess().Id,
        FileName = path,
        CreateStatus = (uint)WinData.CreateStatus.FILE_CREATED,
        Status = (uint)NtStatus.Status.Success,
    };

    [Fact]
    public void AFileCreatedInAMonitoredFolderIsReportedToTheFolder()
    {
        var path = Path.Combine(_root, "work", "plan.dwg");

        Assert.True(FilterAPI.DeliverMessage(Message(FilterAPI.MessageType.POST_CREATE, path)));

        Assert.True(_callback.Events.TryTake(out var reported, TimeSpan.FromSeconds(10)));
        Assert.Equal(path, reported.Path);
        Assert.Equal(ObjectEventArgs.EventType.Create, reported.Event);
        Assert.Equal(ObjectEventArgs.StageType.Post, reported.Stage);
        Assert.Equal(Process.GetCurrentProcess().Id, reported.ProcessArgsData.Id);
        Assert.EndsWith("\\" + Environment.UserName, reported.User);
        Assert.True(_events.TryTake(out var seen, TimeSpan.FromSeconds(10)));
        Assert.Same(reported, seen);
    }

    [Fact]
    public void ARenameCarriesTheNewName()
    {
        var path = Path.Combine(_root, "work", "old.dwg");
        var message = Message(FilterAPI.MessageType.POST_SET_INFORMATION, path);
        message.InfoClass = (uint)WinData.FileInfomationClass.FileRenameInformation;
        message.DataBuffer = Encoding.Unicode.GetBytes(Path.Combine(_root, "work", "new.dwg") + "\0");

        FilterAPI.DeliverMessage(message);

        Assert.True(_callback.Events.TryTake(out var reported, TimeSpan.FromSeconds(10)));
        Assert.Equal(ObjectEventArgs.EventType.Rename, reported.Event);
        Assert.Equal(Path.Combine(_root, "work", "new.dwg"), reported.Properties["RenamedTo"]);
    }

    [Fact]
    public void FilesOutsideTheFoldersAndFilteredNamesAreNotReported()
    {
        Assert.False(FilterAPI.DeliverMessage(Message(FilterAPI.MessageType.POST_CREATE, Path.Combine(_root, "elsewhere", "a.dwg"))));

        FilterAPI.DeliverMessage(Message(FilterAPI.MessageType.POST_CREATE, Path.Combine(_root, "work", "scratch.tmp")));
        FilterAPI.DeliverMessage(Message(FilterAPI.MessageType.POST_CREATE, Path.Combine(_root, "work", "kept.dwg")));

        Assert.True(_callback.Events.TryTake(out var reported, TimeSpan.FromSeconds(10)));
        Assert.Equal(Path.Combine(_root, "work", "kept.dwg"), reported.Path);
        Assert.Empty(_callback.Events);
    }

    [Fact]
    public void AMonitorWhoseConfigurationCouldNotBeReadIsBuiltOnceTheFileIsThere()
    {
        FileSystemMonitorSingleton.DisposeInstance(true);
        var configuration = Path.Combine(_root, "FileSystemMonitorConfig.v3.xml");
        var text = File.ReadAllText(configuration);
        File.Delete(configuration);

        Assert.ThrowsAny<Exception>(() => FileSystemMonitorSingleton.Instance);
        File.WriteAllText(configuration, text);
        Assert.NotSame(_monitor, FileSystemMonitorSingleton.Instance);
    }

    [Fact]
    public void AUserLoggingOnWhenNoneWasLoggedOnIsReported()
    {
        _desktopShell.Kill();
        _desktopShell.WaitForExit();
        using var users = new MachineUsers();
        using var changed = new ManualResetEventSlim();
        users.ActiveUsersChangedEvent += (sender, e) => changed.Set();
        Thread.Sleep(TimeSpan.FromSeconds(7));

        _desktopShell = StartDesktopShell();

        Assert.True(changed.Wait(TimeSpan.FromSeconds(10)));
    }
}

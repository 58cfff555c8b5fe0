using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using EaseFilter.CommonObjects;
using FileSystemMonitor.Core;
using FileSystemMonitor.Service.Sdk;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using Xunit;
using EaseFilter.FilterControl;
using ServiceConfiguration = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.ServiceConfiguration;

namespace FileSystemMonitor.WindowsService.Tests;

public sealed class FileSystemMonitorServiceTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "fsms-" + Guid.NewGuid().ToString("N"));
    private readonly Process _desktopShell;
    private readonly ServiceConfiguration _configuration;
    private readonly ServiceHost _host;

    private sealed class Events : FileSystemMonitorServiceEventsBase
    {
        public readonly BlockingCollection<ObjectEvent> Received = new BlockingCollection<ObjectEvent>();

        public override void FileSystemObjectEvent(ObjectEvent args) => Received.Add(args);
    }

    public FileSystemMonitorServiceTests()
    {
        Directory.CreateDirectory(_root);
        // The monitor reads FileSystemMonitorConfig.v3.xml from the working folder at its creation.
        File.WriteAllText(Path.Combine(_root, "FileSystemMonitorConfig.v3.xml"),
            "<FileSystemMonitorConfig><Processes><Global><Filters FileExtensions=\".bak\" /></Global></Processes></FileSystemMonitorConfig>");
        Directory.SetCurrentDirectory(_root);

        // A user counts as logged on while they run the desktop shell (explorer); a short-lived process of that
        // name stands for it.
        var shell = Path.Combine(_root, "explorer");
        File.Copy("/bin/sleep", shell);
        _desktopShell = Process.Start(new ProcessStartInfo(shell, "120") { UseShellExecute = false });

        FileSystemMonitorSingleton.Instance.Start();

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _configuration = new ServiceConfiguration(ServiceConfiguration.ServiceScheme.Tcp, port, "Test");
        _host = FileSystemMonitorServiceHost.Open(_configuration);
    }

    public void Dispose()
    {
        // Closing a duplex net.tcp session hangs under Mono: the host is aborted, the client left to it.
        _host.Abort();
        FileSystemMonitorSingleton.DisposeInstance(true);
        _desktopShell.Kill();
        _desktopShell.Dispose();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(_root, true);
    }

    // Mono's net.tcp channel can't take the client's infinite operation timeout as a socket timeout.
    private static FileSystemMonitorServiceClient WithFiniteTimeout(FileSystemMonitorServiceClient client)
    {
        client.InnerChannel.OperationTimeout = TimeSpan.FromSeconds(30);
        return client;
    }

    [Fact]
    public void AClientHearsOfTheChangesInItsFolders()
    {
        var events = new Events();
        var client = new FsmClient(_configuration, events, false, null);
        var folder = Path.Combine(_root, "work");
        client.ExecuteMethod(c => WithFiniteTimeout(c).SetMonitorFolders(new[] { new Service.Sdk.FileSystemMonitorService.MonitorFolder { Path = folder, Recurse = true } }));

        var path = Path.Combine(folder, "plan.dwg");
        Assert.True(FilterAPI.DeliverMessage(new FilterAPI.MessageSendData
        {
            MessageType = (uint)FilterAPI.MessageType.POST_NOCACHE_WRITE,
            ProcessId = (uint)Process.GetCurrentProcess().Id,
            FileName = path,
            Status = (uint)NtStatus.Status.Success,
        }));

        Assert.True(events.Received.TryTake(out var received, TimeSpan.FromSeconds(20)));
        Assert.Equal(path, received.Path);
        Assert.Equal(EventType.edit, received.Event);
        Assert.Equal(StageType.post, received.Stage);
        Assert.Equal(Process.GetCurrentProcess().Id, received.ProcessArgsData.Id);
    }

    [Fact]
    public void AClientHearsOfFilesCreatedChangedRenamedAndDeletedOnDisk()
    {
        var events = new Events();
        var client = new FsmClient(_configuration, events, false, null);
        var folder = Directory.CreateDirectory(Path.Combine(_root, "site")).FullName;
        client.ExecuteMethod(c => WithFiniteTimeout(c).SetMonitorFolders(new[] { new Service.Sdk.FileSystemMonitorService.MonitorFolder { Path = folder, Recurse = true } }));

        var path = Path.Combine(folder, "plan.dwg");
        File.WriteAllText(path, "v1");
        // Mono's File.Move links and unlinks; mv renames.
        Process.Start("mv", path + " " + path + ".old").WaitForExit();
        File.Delete(path + ".old");

        // The service's callbacks may arrive in any order.
        var seen = new SortedSet<EventType>();
        while (seen.Count < 4 && events.Received.TryTake(out var received, TimeSpan.FromSeconds(20)))
        {
            seen.Add(received.Event);
        }

        Assert.Equal(new[] { EventType.create, EventType.edit, EventType.delete, EventType.rename }, seen.ToArray());
    }

    [Fact]
    public void TheServiceGivesTheConfiguredGlobalFilters()
    {
        var client = new FsmClient(_configuration, new Events(), false, null);
        GlobalProcessFilters filters = null;

        client.ExecuteMethod(c => filters = WithFiniteTimeout(c).GetGlobalProcessFilters());

        Assert.Equal(new[] { ".bak" }, filters.FileExtensions);
        Assert.True(filters.AllowFilesWithoutExtension);
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using Melvitia.Common.Utilities.Configuration;
using Xunit;

namespace Melvitia.Server.WorkspaceMonitor.Tests;

public sealed class WorkspaceMonitorTests : IDisposable
{
    private static readonly object ConfigLock = new object();
    private static bool _configured;
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "wsm-" + Guid.NewGuid().ToString("N"));
    private readonly WorkspaceMonitor _monitor;

    public WorkspaceMonitorTests()
    {
        Configure();
        Directory.CreateDirectory(_folder);
        _monitor = new WorkspaceMonitor(Path.Combine(_folder, "fileActionsListBackup.xml"), null, null, null);
    }

    public void Dispose()
    {
        _monitor.Dispose();
        Directory.Delete(_folder, true);
    }

    // The monitor reads its settings once per process from the host program's appSettings. The File System
    // Monitor Windows service can't run here, so the monitor is configured disabled: it doesn't ask the
    // service, and the service's events are handed to it directly.
    private static void Configure()
    {
        lock (ConfigLock)
        {
            if (_configured)
            {
                return;
            }

            var settings = ExeConfigurationManager.GetHostExeCurrentConfiguration().AppSettings.Settings;
            foreach (var setting in new Dictionary<string, string>
                     {
                         ["WorkspaceMonitor.IsEnabled"] = "false",
                         ["FileSystemMonitor.Service.Type"] = "Tcp",
                         ["WorkspaceMonitor.ProcessFileActionsListTimerInterval"] = "00:00:05",
                         ["WorkspaceMonitor.MinimumInactivityDurationForEntryToBeProcessed"] = "00:00:10",
                         ["WorkspaceMonitor.AutoSyncIntervalDefault"] = "00:03:00",
                         ["WorkspaceMonitor.WaitForFileSystemMonitorToStart"] = "00:00:01",
                         ["WorkspaceMonitor.WaitForFileSystemMonitorToStartIfServiceIsStarting"] = "00:00:01",
                     })
            {
                settings.Remove(setting.Key);
                settings.Add(setting.Key, setting.Value);
            }

            _configured = true;
        }
    }

    private ObjectEvent Event(EventType type, StageType stage, string path, bool hidden = false) => new ObjectEvent
    {
        User = "user",
        Path = path,
        Object = ObjectType.file,
        Event = type,
        Stage = stage,
        EventDateTime = DateTime.Now,
        IsHidden = hidden,
        ProcessArgsData = new ProcessInfo { Id = Process.GetCurrentProcess().Id, Name = "editor", KeepsFilesOpen = true, AutoSyncInterval = 3 },
    };

    [Fact]
    public void ASavedFileIsReportedAtOnceWithTheProcessThatSavedIt()
    {
        var path = Path.Combine(_folder, "plan.dwg");
        var saved = new List<FileEventInfo>();
        _monitor.FilesSavedNow += (s, e) => saved.AddRange(e.FileEvents);

        _monitor.ProcessFileSystemObjectEvent(Event(EventType.create, StageType.post, path));

        var info = Assert.Single(saved);
        Assert.Equal(path, info.FilePath);
        Assert.Equal("editor", info.ProcessName);
        Assert.Equal(Process.GetCurrentProcess().Id, info.AdpProcessId);
    }

    [Fact]
    public void AHiddenCreateIsIgnored()
    {
        var saved = new List<FileEventInfo>();
        _monitor.FilesSavedNow += (s, e) => saved.AddRange(e.FileEvents);

        _monitor.ProcessFileSystemObjectEvent(Event(EventType.create, StageType.post, Path.Combine(_folder, "~temp.dwg"), hidden: true));

        Assert.Empty(saved);
    }

    [Fact]
    public void AFileOpenedByAProcessThatKeepsItOpenCountsAsOpen()
    {
        var path = Path.Combine(_folder, "open.dwg");
        File.WriteAllText(path, "x");
        var opening = new List<FileEventInfo>();
        _monitor.FileOpening += (s, e) => opening.AddRange(e.FileEvents);

        _monitor.ProcessFileSystemObjectEvent(Event(EventType.open, StageType.pre, path));

        Assert.Equal(path, Assert.Single(opening).FilePath);
        Assert.Contains(path, _monitor.GetOpenFiles());

        File.Delete(path);
        Assert.DoesNotContain(path, _monitor.GetOpenFiles());
    }

    [Fact]
    public void ADisabledMonitorTakesAConfigurationFileAndLogLevelsWithoutTheService()
    {
        var configuration = Path.Combine(_folder, "FileSystemMonitor.config");
        File.WriteAllText(configuration, "<configuration />");

        _monitor.SetConfigurationLocation(configuration);
        _monitor.ConfigureLogLevels(true, "INFO");
    }
}

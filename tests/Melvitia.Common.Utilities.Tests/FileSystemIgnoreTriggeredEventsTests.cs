using System;
using System.Collections.Generic;
using System.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public sealed class FileSystemIgnoreTriggeredEventsTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "mcu-ignore-" + Guid.NewGuid().ToString("N"));
    private readonly RecordingIgnoreCache _cache = new RecordingIgnoreCache();
    private readonly FileSystemIgnoreTriggeredEvents _fileSystem;

    public FileSystemIgnoreTriggeredEventsTests()
    {
        Directory.CreateDirectory(_root);
        _fileSystem = new FileSystemIgnoreTriggeredEvents(new FileSystem(), _cache);
    }

    public void Dispose()
    {
        foreach (var file in Directory.GetFiles(_root, "*", SearchOption.AllDirectories))
        {
            File.SetAttributes(file, FileAttributes.Normal);
        }

        Directory.Delete(_root, true);
    }

    [Fact]
    public void SetAttributes_SkipsTheModifiedEventItCauses()
    {
        var file = Path.Combine(_root, "a.txt");
        File.WriteAllText(file, "a");

        _fileSystem.SetAttributes(file, FileAttributes.ReadOnly);

        Assert.True((File.GetAttributes(file) & FileAttributes.ReadOnly) != 0);
        var skip = Assert.Single(_cache.Skipped);
        Assert.Equal(WorkspaceActivityEventType.Modified, skip.EventType);
    }

    [Fact]
    public void FailedMove_TakesItsSkipsBack()
    {
        Assert.ThrowsAny<IOException>(() => _fileSystem.FileMove(Path.Combine(_root, "missing.txt"), Path.Combine(_root, "b.txt")));

        Assert.Empty(_cache.Skipped);
    }

    [Fact]
    public void DeleteDirectoryWithReadOnlyFiles_DeletesReadOnlyItemsAndKeepsSkippedOnes()
    {
        var folder = Path.Combine(_root, "f");
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        var readOnly = Path.Combine(folder, "sub", "r.txt");
        var kept = Path.Combine(folder, "keep.txt");
        File.WriteAllText(readOnly, "r");
        File.WriteAllText(kept, "k");
        File.SetAttributes(readOnly, FileAttributes.ReadOnly);
        var deleted = new List<string>();

        _fileSystem.DeleteDirectoryWithReadOnlyFiles(folder, true, false, p => p == kept, deleted.Add, new HashSet<string>());

        Assert.False(File.Exists(readOnly));
        Assert.True(File.Exists(kept));
        Assert.Contains(readOnly, deleted);
        Assert.Contains(Path.Combine(folder, "sub"), deleted);
        Assert.DoesNotContain(folder, deleted);
    }

    private sealed class RecordingIgnoreCache : IWorkspaceActivityIgnoreCache
    {
        public List<WorkspaceActivitySkipEvent> Skipped { get; } = new List<WorkspaceActivitySkipEvent>();

        public bool CanSkipEvent(WorkspaceActivityEventArgs eventArgs) => false;

        public void SkipNextEvent(WorkspaceActivitySkipEvent skipEvent) => Skipped.Add(skipEvent);

        public void RemoveSkipNextEvent(WorkspaceActivitySkipEvent skipEvent) => Skipped.Remove(skipEvent);
    }
}

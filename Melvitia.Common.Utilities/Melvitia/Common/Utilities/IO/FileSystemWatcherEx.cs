using System;
using System.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// A file system watcher of one folder whose events carry ExtendedFileSystemEventArgs. The
/// extended properties (file id, modification time) are left out (null): this watcher reads
/// nothing more than the path the system reports. The folder needs to exist only once events are
/// turned on (a drive's folder monitor is made before the drive's registration creates its folder).
/// </summary>
public sealed class FileSystemWatcherEx : IFileSystemWatcherEx
{
    private readonly FileSystemWatcher _watcher = new FileSystemWatcher();
    private readonly string _path;

    public FileSystemWatcherEx(string path)
    {
        _path = path ?? throw new ArgumentNullException(nameof(path));
        _watcher.Created += (sender, e) => Created?.Invoke(this, new ExtendedFileSystemEventArgs(e.ChangeType, e.FullPath, null));
        _watcher.Changed += (sender, e) => Changed?.Invoke(this, new ExtendedFileSystemEventArgs(e.ChangeType, e.FullPath, null));
        _watcher.Deleted += (sender, e) => Deleted?.Invoke(this, new ExtendedFileSystemEventArgs(e.ChangeType, e.FullPath, null));
        _watcher.Renamed += (sender, e) => Renamed?.Invoke(this, new ExtendedRenamedEventArgs(e.FullPath, null, e.OldFullPath, null));
        _watcher.Error += (sender, e) => Error?.Invoke(this, e);
    }

    public event EventHandler<ExtendedFileSystemEventArgs>? Created;

    public event EventHandler<ExtendedFileSystemEventArgs>? Changed;

    public event EventHandler<ExtendedFileSystemEventArgs>? Deleted;

    public event EventHandler<ExtendedRenamedEventArgs>? Renamed;

    public event ErrorEventHandler? Error;

    public bool EnableRaisingEvents
    {
        get => _watcher.EnableRaisingEvents;
        set
        {
            if (value)
            {
                _watcher.Path = _path;
            }

            _watcher.EnableRaisingEvents = value;
        }
    }

    public bool IncludeSubdirectories
    {
        get => _watcher.IncludeSubdirectories;
        set => _watcher.IncludeSubdirectories = value;
    }

    public NotifyFilters NotifyFilter
    {
        get => _watcher.NotifyFilter;
        set => _watcher.NotifyFilter = value;
    }

    public void Dispose() => _watcher.Dispose();
}

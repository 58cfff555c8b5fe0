using System;
using System.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A file system watcher whose events carry the extended properties of the changed entry.</summary>
public interface IFileSystemWatcherEx : IDisposable
{
    event EventHandler<ExtendedFileSystemEventArgs>? Created;

    event EventHandler<ExtendedFileSystemEventArgs>? Changed;

    event EventHandler<ExtendedFileSystemEventArgs>? Deleted;

    event EventHandler<ExtendedRenamedEventArgs>? Renamed;

    event ErrorEventHandler? Error;

    bool EnableRaisingEvents { get; set; }

    bool IncludeSubdirectories { get; set; }

    NotifyFilters NotifyFilter { get; set; }
}

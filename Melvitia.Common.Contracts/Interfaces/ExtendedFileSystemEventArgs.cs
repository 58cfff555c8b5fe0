using System;
using System.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A file system change, with the item's properties when the watcher could read them.</summary>
public class ExtendedFileSystemEventArgs : EventArgs
{
    public ExtendedFileSystemEventArgs(WatcherChangeTypes changeType, string fullPath, ExtendedFileProperties? properties)
    {
        ChangeType = changeType;
        FullPath = fullPath;
        Properties = properties;
    }

    public WatcherChangeTypes ChangeType { get; }

    public string FullPath { get; }

    public ExtendedFileProperties? Properties { get; }
}

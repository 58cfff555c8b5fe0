using System.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A rename, with the properties of the item before and after it.</summary>
public class ExtendedRenamedEventArgs : ExtendedFileSystemEventArgs
{
    public ExtendedRenamedEventArgs(string fullPath, ExtendedFileProperties? properties, string oldFullPath, ExtendedFileProperties? oldProperties)
        : base(WatcherChangeTypes.Renamed, fullPath, properties)
    {
        OldFullPath = oldFullPath;
        OldProperties = oldProperties;
    }

    public string OldFullPath { get; }

    public ExtendedFileProperties? OldProperties { get; }
}

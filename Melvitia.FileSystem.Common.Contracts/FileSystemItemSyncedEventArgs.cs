using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>An item of a drive finished syncing (or left the synced state).</summary>
    public sealed class FileSystemItemSyncedEventArgs : EventArgs
    {
        public FileSystemItemSyncedEventArgs(FileSystemPath path, IFileSystemId id, bool inSync)
        {
            Path = path;
            Id = id;
            InSync = inSync;
        }

        public FileSystemPath Path { get; }

        public IFileSystemId Id { get; }

        public bool InSync { get; }
    }
}

using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Passes "item synced" events from the engine to the drive.</summary>
    public interface IFileSystemItemSyncedEventManager
    {
        event EventHandler<FileSystemItemSyncedEventArgs> FileSystemItemSynced;

        void SendEvent(object sender, FileSystemItemSyncedEventArgs e);

        void SendEvent(object sender, FileSystemPath path, IFileSystemId id, bool inSync);
    }
}

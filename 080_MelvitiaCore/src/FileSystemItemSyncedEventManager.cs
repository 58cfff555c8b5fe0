/*
 * Raises FileSystemItemSynced to its subscribers. The overload that takes a path, an id and a sync
 * flag builds the event arguments and then uses the same raise method.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Notifications;

namespace Melvitia.Core
{
    internal class FileSystemItemSyncedEventManager : IFileSystemItemSyncedEventManager
    {
        public event EventHandler<FileSystemItemSyncedEventArgs> FileSystemItemSynced;

        public void SendEvent(object sender, FileSystemItemSyncedEventArgs e)
        {
            // With no subscribers the null-conditional call does nothing.
            FileSystemItemSynced?.Invoke(sender, e);
        }

        public void SendEvent(object sender, FileSystemPath path, IFileSystemId id, bool inSync)
        {
            var args = new FileSystemItemSyncedEventArgs(path, id, inSync);
            SendEvent(sender, args);
        }
    }
}

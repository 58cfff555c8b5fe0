// Stand-in for the EaseFilter filter driver SDK's FilterAPI: in place of the kernel driver, the folder each file
// filter rule names is watched with a FileSystemWatcher when it exists, and what it sees goes
// through DeliverMessage as the messages the driver sends: a created file or folder as POST_CREATE (FILE_CREATED),
// a written file as POST_CACHE_WRITE (a folder's own changes are not sent), a rename as PRE_ and
// POST_SET_INFORMATION (FileRenameInformation, the new name in the data buffer) and a delete as
// POST_SET_INFORMATION (FileDispositionInformation). The watcher does not name the process (its id is 0); the
// user is the running one, as the Unix-user SID S-1-22-1-<uid>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using EaseFilter.CommonObjects;

namespace EaseFilter.FilterControl
{
    public static partial class FilterAPI
    {
        private static readonly Dictionary<string, FileSystemWatcher> Watchers = new Dictionary<string, FileSystemWatcher>();
        private static readonly Lazy<byte[]> UserSid = new Lazy<byte[]>(() =>
        {
            var sid = new SecurityIdentifier("S-1-22-1-" + getuid());
            var bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            return bytes;
        });

        private static readonly object DeliveryLock = new object();
        private static long _messageId;

        [DllImport("libc")]
        private static extern uint getuid();

        /// <summary>Watches the folder a rule names; called under the lock.</summary>
        private static void Watch(string filterMask)
        {
            var wildcard = filterMask.IndexOfAny(new[] { '*', '?' });
            var folder = Path.GetDirectoryName(wildcard < 0 ? filterMask : filterMask.Substring(0, wildcard));
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder) || Watchers.ContainsKey(folder))
            {
                return;
            }

            var watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = true };
            watcher.Created += (s, e) => Deliver(MessageType.POST_CREATE, e.FullPath, 0, 0, null, (uint)WinData.CreateStatus.FILE_CREATED);
            watcher.Changed += (s, e) =>
            {
                if (!Directory.Exists(e.FullPath))
                {
                    Deliver(MessageType.POST_CACHE_WRITE, e.FullPath, 0, 0, null, 0);
                }
            };
            watcher.Renamed += (s, e) =>
            {
                var context = Interlocked.Increment(ref _messageId);
                var newName = Encoding.Unicode.GetBytes(e.FullPath);
                Deliver(MessageType.PRE_SET_INFORMATION, e.OldFullPath, WinData.FileInfomationClass.FileRenameInformation, context, newName, 0);
                Deliver(MessageType.POST_SET_INFORMATION, e.OldFullPath, WinData.FileInfomationClass.FileRenameInformation, context, newName, 0);
            };
            watcher.Deleted += (s, e) => Deliver(MessageType.POST_SET_INFORMATION, e.FullPath, WinData.FileInfomationClass.FileDispositionInformation, 0, null, 0);
            watcher.EnableRaisingEvents = true;
            Watchers.Add(folder, watcher);
        }

        /// <summary>Stops watching every folder; called under the lock.</summary>
        private static void StopWatching()
        {
            foreach (var watcher in Watchers.Values)
            {
                watcher.Dispose();
            }

            Watchers.Clear();
        }

        private static void Deliver(MessageType type, string path, WinData.FileInfomationClass infoClass, long context, byte[] data, uint createStatus)
        {
            var file = new FileInfo(path);
            var exists = file.Exists || Directory.Exists(path);
            var message = new MessageSendData
            {
                MessageId = (uint)Interlocked.Increment(ref _messageId),
                FsContext = new IntPtr(context),
                MessageType = (uint)type,
                TransactionTime = DateTime.Now.ToFileTime(),
                FileSize = file.Exists ? file.Length : 0,
                FileAttributes = exists ? (uint)file.Attributes : 0,
                CreateStatus = createStatus,
                InfoClass = (uint)infoClass,
                Status = (uint)NtStatus.Status.Success,
                FileName = path,
                Sid = UserSid.Value,
                DataBufferLength = (uint)(data?.Length ?? 0),
                DataBuffer = data,
            };

            // The watcher raises its events on several threads at once; a driver sends one message after another.
            lock (DeliveryLock)
            {
                DeliverMessage(message);
            }
        }
    }
}

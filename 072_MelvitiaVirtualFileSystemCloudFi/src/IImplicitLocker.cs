using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Takes and releases implicit locks on files and tracks the lock state of each file.
    /// </summary>
    internal interface IImplicitLocker
    {
        /// <summary>The lock states of a tracked file; a file can want a lock and have it at once.</summary>
        [Flags]
        enum LockState
        {
            None = 0,
            Wanted = 1,
            Have = 2,
        }

        Task TryImplicitLockAsync(IFileSystemObjectInformation info, CancellationToken ct);

        Task TryImplicitUnlockAsync(IFileSystemObjectInformation info, CancellationToken ct);

        void SetLockState(IFileSystemObjectInformation info, FilePath absolutePath, LockState state, ProcessInfo processInfo);

        void ClearLockState(IFileSystemObjectInformation info, LockState state);

        LockState? TryGetLockState(IFileSystemObjectInformation info);

        IEnumerable<IFileSystemObjectInformation> GetLockedEntries();

        void ClearEntryIfLockStateIsNone(IFileSystemObjectInformation info);

        IReadOnlyList<FilePath> RestorePersistedLocks(FolderPath subscriptionWorkspacePath = null);
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Queues implicit lock and unlock requests for files opened by applications and applies them in the background.
    /// </summary>
    internal interface IImplicitLockManager
    {
        /// <summary>Stops the background loop and waits for it to end.</summary>
        Task ShutdownAsync();

        void AcquireImplicitLock(FilePath path, ProcessInfo processInfo);

        void ReleaseImplicitLock(FilePath path);

        /// <summary>Tells the manager that a file was synced, so pending lock requests are tried again.</summary>
        void FilePathSyced(FilePath path);

        /// <summary>Restores persisted locks; returns the paths of the files whose locks were restored.</summary>
        IReadOnlyList<FilePath> RestorePersistedLocks(FolderPath subscriptionWorkspacePath = null);
    }
}

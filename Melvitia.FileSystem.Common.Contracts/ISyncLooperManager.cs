using System.Threading.Tasks;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Keeps one running sync looper per synced folder.</summary>
    public interface ISyncLooperManager
    {
        Task StartSyncLooperAsync(ISyncLooper syncLooper, IFileSystemId syncFolderId);

        Task StopSyncLooperAsync(IFileSystemId syncFolderId);
    }
}

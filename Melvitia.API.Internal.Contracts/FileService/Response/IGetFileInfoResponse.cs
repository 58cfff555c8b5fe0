using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Contracts.FileService.Response
{
    /// <summary>Whether a file is tracked, and its local, sync, job and lock state.</summary>
    public interface IGetFileInfoResponse
    {
        FileStatus Status { get; }

        IOperatingSystemInfo? OperatingSystemInfo { get; }

        ISyncStatus? SyncStatus { get; }

        IJobStatus? JobStatus { get; }

        ILockInfo? LockInfo { get; }

        string? ErrorMessage { get; }
    }
}

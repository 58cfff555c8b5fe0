using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class GetFileInfoResponse : IGetFileInfoResponse
    {
        /// <summary>Builds the wire message from contract values; absent parts stay unset.</summary>
        public GetFileInfoResponse(
            Contracts.FileService.Models.FileStatus status,
            IOperatingSystemInfo? operatingSystemInfo,
            ISyncStatus? syncStatus,
            IJobStatus? jobStatus,
            ILockInfo? lockInfo,
            string? errorMessage)
            : this()
        {
            Status = status.ToProto();
            OperatingSystemInfo = operatingSystemInfo == null ? null : OperatingSystemInfo.From(operatingSystemInfo);
            SyncStatus = syncStatus == null ? null : SyncStatus.From(syncStatus);
            JobStatus = jobStatus == null ? null : JobStatus.From(jobStatus);
            LockInfo = lockInfo == null ? null : LockInfo.From(lockInfo);
            ErrorMessage = errorMessage ?? string.Empty;
        }

        Contracts.FileService.Models.FileStatus IGetFileInfoResponse.Status => Status.ToContract();

        IOperatingSystemInfo? IGetFileInfoResponse.OperatingSystemInfo => OperatingSystemInfo;

        ISyncStatus? IGetFileInfoResponse.SyncStatus => SyncStatus;

        IJobStatus? IGetFileInfoResponse.JobStatus => JobStatus;

        ILockInfo? IGetFileInfoResponse.LockInfo => LockInfo;

        string? IGetFileInfoResponse.ErrorMessage => ErrorMessage.Length == 0 ? null : ErrorMessage;
    }
}

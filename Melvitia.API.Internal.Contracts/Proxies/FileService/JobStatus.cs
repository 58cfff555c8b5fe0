using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class JobStatus : IJobStatus
    {
        string? IJobStatus.JobType => JobType.Length == 0 ? null : JobType;

        string? IJobStatus.Message => Message.Length == 0 ? null : Message;

        /// <summary>Copies a contract value into a wire message.</summary>
        public static JobStatus From(IJobStatus status) =>
            status as JobStatus ?? new JobStatus { Status = status.Status ?? string.Empty, JobType = status.JobType ?? string.Empty, Message = status.Message ?? string.Empty };
    }
}

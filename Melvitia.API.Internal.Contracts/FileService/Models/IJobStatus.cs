namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    /// <summary>The queued job of a file, if any.</summary>
    public interface IJobStatus
    {
        string Status { get; }

        string? JobType { get; }

        string? Message { get; }
    }
}

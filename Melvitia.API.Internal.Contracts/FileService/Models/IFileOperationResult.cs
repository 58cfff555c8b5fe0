namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    /// <summary>The outcome for one file of a batch operation.</summary>
    public interface IFileOperationResult
    {
        string FilePath { get; }

        bool Success { get; }

        string? ErrorMessage { get; }
    }
}

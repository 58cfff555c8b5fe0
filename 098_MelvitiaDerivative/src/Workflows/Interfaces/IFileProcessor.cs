namespace Melvitia.Derivative.Workflows.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;
    using Melvitia.Derivative.Workflows.Models;

    /// <summary>
    /// Saves a finished translation's output under the output path.
    /// </summary>
    public interface IFileProcessor
    {
        Task<(bool Success, string OutputPath)> ProcessOutputAsync(TranslationResult result, string? fileName, string outputPath, CancellationToken cancellationToken);
    }
}

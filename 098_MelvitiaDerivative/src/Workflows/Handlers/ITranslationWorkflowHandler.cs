namespace Melvitia.Derivative.Workflows.Handlers
{
    using System.Threading;
    using System.Threading.Tasks;
    using Melvitia.Derivative.Workflows.Models;

    /// <summary>
    /// Makes one translation type of a design and saves it under the request's output path.
    /// </summary>
    public interface ITranslationWorkflowHandler
    {
        string SupportedTranslationType { get; }

        Task<WorkflowResult> ExecuteAsync(TranslationRequest request, CancellationToken cancellationToken);
    }
}

using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// A pipeline step that works on the call's context.
    /// </summary>
    public interface IRestClientPipelineHandler
    {
        Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken);
    }
}

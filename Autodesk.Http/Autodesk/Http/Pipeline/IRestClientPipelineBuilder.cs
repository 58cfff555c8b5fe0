using System.Net.Http;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// Collects a client's handlers and how its calls are retried, and builds the handler chain.
    /// </summary>
    public interface IRestClientPipelineBuilder
    {
        IRestClientPipeline Pipeline { get; }

        RestClientExecution Execution { get; }

        HttpMessageHandler BuildHandler();
    }
}

/*
 * Declares two internal helpers: one builds a named circuit breaker configuration and one adjusts
 * a REST client pipeline.
 */
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;

namespace Autodesk.FileTransfer.Client
{
    internal interface ICommonUtils
    {
        CircuitBreakerConfig CreateCircuitBreakerConfig(string name);

        void ConfigurePipeline(IRestClientPipeline pipeline);
    }
}

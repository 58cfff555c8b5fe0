using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;

namespace Melvitia.Http;

/// <summary>The settings of a client that calls a service on behalf of the signed-in user.</summary>
public interface IHttpPipelineThreeLeggedOptions
{
    RestClientOptions RestClientOptions { get; set; }

    Func<CancellationToken, Task<string>?> DesktopTokenProvider { get; set; }

    Action DesktopTokenInvalidate { get; set; }

    CircuitBreakerConfig CircuitBreaker { get; set; }

    bool RetryAfter { get; set; }

    int Retries { get; set; }
}

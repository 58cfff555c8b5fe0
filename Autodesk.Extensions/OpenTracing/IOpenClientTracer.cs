using System.Collections.Generic;
using System.Net.Http.Headers;

namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// Spans for outgoing calls; the overloads with a carrier or headers write the span context into
    /// them so the server can continue the trace.
    /// </summary>
    public interface IOpenClientTracer
    {
        IOpenTracingScope CreateActiveClientSpan(string operationName);

        IOpenTracingScope CreateActiveClientSpan(string operationName, IDictionary<string, string> carrier);

        IOpenTracingScope CreateActiveClientSpan(string operationName, HttpRequestHeaders headers);
    }
}

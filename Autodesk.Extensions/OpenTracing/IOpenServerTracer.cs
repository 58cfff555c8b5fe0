using System.Collections.Generic;
using Microsoft.Extensions.Primitives;

namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// Spans for served calls; the span context the client sent, if any, is read from the headers or
    /// carrier.
    /// </summary>
    public interface IOpenServerTracer
    {
        IOpenTracingScope CreateActiveServerSpan(string operationName, IDictionary<string, StringValues> headers);

        IOpenTracingScope CreateActiveServerSpan(string operationName, IDictionary<string, string> carrier);
    }
}

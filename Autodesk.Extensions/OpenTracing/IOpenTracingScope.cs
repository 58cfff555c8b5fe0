using System;

namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// An active span; disposing the scope finishes the span and makes its parent active again.
    /// </summary>
    public interface IOpenTracingScope : IOpenTracingSpan, IDisposable
    {
        IOpenTracingSpan Span { get; }
    }
}

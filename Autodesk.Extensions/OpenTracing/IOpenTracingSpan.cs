using System;

namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// A unit of traced work. The tagging members return the span so calls can be chained.
    /// </summary>
    public interface IOpenTracingSpan
    {
        string SpanId { get; }

        string TraceId { get; }

        IOpenTracingSpan TagAsError();

        IOpenTracingSpan TagWith(OpenStringTag key, string value);

        IOpenTracingSpan TagWith(OpenStringTag key, Guid? value);

        IOpenTracingSpan TagWith(OpenIntTag key, int? nullable);

        IOpenTracingSpan TagWith(OpenBooleanTag key, bool? nullable);

        IOpenTracingSpan TagWith(OpenDoubleTag key, double? nullable);
    }
}

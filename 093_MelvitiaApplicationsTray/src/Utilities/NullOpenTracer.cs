/*
 * A no-op tracing implementation. The tracer gives out internal, client and server tracers. Their
 * span-creation methods return scopes, and every tagging call on a scope or span returns a new
 * empty span with empty span and trace IDs. Callers can chain tracing calls and dispose scopes
 * without null checks, and nothing is recorded or flushed. Each property or method call makes a
 * new object, so two calls never return the same reference.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http.Headers;
    using Autodesk.Extensions.OpenTracing;
    using Melvitia.Server.Core.Utils;
    using Microsoft.Extensions.Primitives;

    // This null concrete implementation will avoid NULL Ref exceptions.
    internal class NullOpenTracer : IOpenTracer
    {
        /// <summary>
        /// A new tracer is made on every access. It holds no state, so it does not matter which
        /// instance a caller keeps.
        /// </summary>
        public IOpenInternalTracer InternalTracer => new NullOpenInternalTracer();

        public IOpenClientTracer ClientTracer => new NullOpenClientTracer();

        public IOpenServerTracer ServerTracer => new NullOpenServerTracer();

        public void Flush()
        {
        }
    }

    internal class NullOpenInternalTracer : IOpenInternalTracer
    {
        /// <summary>
        /// The operation name is ignored, so any value, including an empty one, gives the same
        /// result.
        /// </summary>
        public IOpenTracingScope CreateActiveInternalSpan(string operationName) => new NullOpenTracingScope();

        public IOpenTracingSpan GetActiveSpan() => new NullOpenTracingSpan();
    }

    internal class NullOpenClientTracer : IOpenClientTracer
    {
        public IOpenTracingScope CreateActiveClientSpan(string operationName) => new NullOpenTracingScope();

        /// <summary>
        /// The carrier is neither read nor written, so no trace context goes into it.
        /// </summary>
        public IOpenTracingScope CreateActiveClientSpan(string operationName, IDictionary<string, string> carrier) =>
            new NullOpenTracingScope();

        /// <summary>
        /// The request headers are left unchanged, and no trace headers are added.
        /// </summary>
        public IOpenTracingScope CreateActiveClientSpan(string operationName, HttpRequestHeaders headers) =>
            new NullOpenTracingScope();
    }

    internal class NullOpenServerTracer : IOpenServerTracer
    {
        /// <summary>
        /// The incoming headers are ignored, so no parent trace context is taken from them.
        /// </summary>
        public IOpenTracingScope CreateActiveServerSpan(
            string operationName,
            IDictionary<string, StringValues> headers) => new NullOpenTracingScope();

        public IOpenTracingScope CreateActiveServerSpan(string operationName, IDictionary<string, string> carrier) =>
            new NullOpenTracingScope();
    }

    internal sealed class NullOpenTracingScope : IOpenTracingScope
    {
        public IOpenTracingSpan Span => new NullOpenTracingSpan();

        /// <summary>
        /// Empty strings are returned instead of null, so callers can log or concatenate the IDs
        /// without checking them.
        /// </summary>
        public string SpanId => string.Empty;

        public string TraceId => string.Empty;

        /// <summary>
        /// Dispose does nothing, so using blocks and repeated disposal have no effect.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// A new empty span is returned each time, not the Span property's object, so chained calls
        /// keep working.
        /// </summary>
        public IOpenTracingSpan TagAsError() => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenStringTag key, string value) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenStringTag key, Guid? value) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenIntTag key, int? nullable) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenBooleanTag key, bool? nullable) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenDoubleTag key, double? nullable) => new NullOpenTracingSpan();
    }

    /// <summary>
    /// This span returns a new instance from every tag call, so a fluent chain of any length stays
    /// non-null.
    /// </summary>
    internal class NullOpenTracingSpan : IOpenTracingSpan
    {
        public string SpanId => string.Empty;

        public string TraceId => string.Empty;

        public IOpenTracingSpan TagAsError() => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenStringTag key, string value) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenStringTag key, Guid? value) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenIntTag key, int? nullable) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenBooleanTag key, bool? nullable) => new NullOpenTracingSpan();

        public IOpenTracingSpan TagWith(OpenDoubleTag key, double? nullable) => new NullOpenTracingSpan();
    }
}

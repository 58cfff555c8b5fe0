using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using Microsoft.Extensions.Primitives;

namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// An in-process tracer. Spans started while another is active become its children; finished
    /// spans are kept until <see cref="Flush"/> hands them to the sink. Client spans write their ids
    /// into the carrier or headers under <see cref="TraceIdKey"/> and <see cref="SpanIdKey"/>; server
    /// spans read them from there to continue the caller's trace.
    /// </summary>
    public sealed class OpenTracer : IOpenTracer, IOpenInternalTracer, IOpenClientTracer, IOpenServerTracer
    {
        public const string TraceIdKey = "trace-id";
        public const string SpanIdKey = "span-id";

        private readonly AsyncLocal<OpenTracingSpan> _active = new AsyncLocal<OpenTracingSpan>();
        private readonly List<OpenTracingSpan> _finished = new List<OpenTracingSpan>();
        private readonly Action<IReadOnlyList<OpenTracingSpan>> _sink;

        /// <param name="sink">Receives the finished spans on each flush; may be null.</param>
        public OpenTracer(Action<IReadOnlyList<OpenTracingSpan>> sink = null)
        {
            _sink = sink;
        }

        public IOpenInternalTracer InternalTracer => this;

        public IOpenClientTracer ClientTracer => this;

        public IOpenServerTracer ServerTracer => this;

        /// <summary>
        /// The spans finished since the last flush, in the order they finished.
        /// </summary>
        public IReadOnlyList<OpenTracingSpan> FinishedSpans
        {
            get
            {
                lock (_finished)
                {
                    return _finished.ToList();
                }
            }
        }

        public IOpenTracingScope CreateActiveInternalSpan(string operationName) => Start(operationName, SpanKind.Internal, null, null);

        /// <summary>
        /// The active span, or null when none is.
        /// </summary>
        public IOpenTracingSpan GetActiveSpan() => _active.Value;

        public IOpenTracingScope CreateActiveClientSpan(string operationName) => Start(operationName, SpanKind.Client, null, null);

        public IOpenTracingScope CreateActiveClientSpan(string operationName, IDictionary<string, string> carrier)
        {
            Check.IsNotNull(carrier, nameof(carrier));
            OpenTracingSpan span = Start(operationName, SpanKind.Client, null, null);
            carrier[TraceIdKey] = span.TraceId;
            carrier[SpanIdKey] = span.SpanId;
            return span;
        }

        public IOpenTracingScope CreateActiveClientSpan(string operationName, HttpRequestHeaders headers)
        {
            Check.IsNotNull(headers, nameof(headers));
            OpenTracingSpan span = Start(operationName, SpanKind.Client, null, null);
            headers.Remove(TraceIdKey);
            headers.Remove(SpanIdKey);
            headers.Add(TraceIdKey, span.TraceId);
            headers.Add(SpanIdKey, span.SpanId);
            return span;
        }

        public IOpenTracingScope CreateActiveServerSpan(string operationName, IDictionary<string, StringValues> headers)
        {
            Check.IsNotNull(headers, nameof(headers));
            headers.TryGetValue(TraceIdKey, out StringValues traceId);
            headers.TryGetValue(SpanIdKey, out StringValues spanId);
            return Start(operationName, SpanKind.Server, traceId.FirstOrDefault(), spanId.FirstOrDefault());
        }

        public IOpenTracingScope CreateActiveServerSpan(string operationName, IDictionary<string, string> carrier)
        {
            Check.IsNotNull(carrier, nameof(carrier));
            carrier.TryGetValue(TraceIdKey, out string traceId);
            carrier.TryGetValue(SpanIdKey, out string spanId);
            return Start(operationName, SpanKind.Server, traceId, spanId);
        }

        /// <summary>
        /// Hands the finished spans to the sink and forgets them.
        /// </summary>
        public void Flush()
        {
            List<OpenTracingSpan> spans;
            lock (_finished)
            {
                spans = _finished.ToList();
                _finished.Clear();
            }

            _sink?.Invoke(spans);
        }

        internal void Finish(OpenTracingSpan span)
        {
            lock (_finished)
            {
                _finished.Add(span);
            }

            if (ReferenceEquals(_active.Value, span))
            {
                _active.Value = span.PreviousActive;
            }
        }

        private OpenTracingSpan Start(string operationName, SpanKind kind, string remoteTraceId, string remoteSpanId)
        {
            OpenTracingSpan parent = _active.Value;
            string traceId = string.IsNullOrEmpty(remoteTraceId) ? parent?.TraceId : remoteTraceId;
            string parentSpanId = string.IsNullOrEmpty(remoteTraceId) ? parent?.SpanId : remoteSpanId;
            var span = new OpenTracingSpan(this, operationName, kind, traceId, parentSpanId, parent);
            _active.Value = span;
            return span;
        }
    }
}

using System;
using System.Collections.Generic;

namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// A span recorded in-process by <see cref="OpenTracer"/>: its names, ids, tags and times. The
    /// scope returned when it starts finishes it on dispose.
    /// </summary>
    public sealed class OpenTracingSpan : IOpenTracingScope
    {
        private readonly OpenTracer _tracer;
        private readonly Dictionary<string, object> _tags = new Dictionary<string, object>(StringComparer.Ordinal);
        private readonly object _lock = new object();

        internal OpenTracingSpan(OpenTracer tracer, string operationName, SpanKind kind, string traceId, string parentSpanId, OpenTracingSpan previousActive)
        {
            _tracer = tracer;
            OperationName = Check.IsNotNull(operationName, nameof(operationName));
            Kind = kind;
            TraceId = traceId ?? NewId();
            ParentSpanId = parentSpanId;
            SpanId = NewId();
            PreviousActive = previousActive;
            StartTime = DateTimeOffset.UtcNow;
        }

        public string OperationName { get; }

        public SpanKind Kind { get; }

        public string TraceId { get; }

        public string SpanId { get; }

        /// <summary>
        /// The span this one was started under, or null for the first span of a trace.
        /// </summary>
        public string ParentSpanId { get; }

        public DateTimeOffset StartTime { get; }

        /// <summary>
        /// Null until the span is finished.
        /// </summary>
        public DateTimeOffset? FinishTime { get; private set; }

        public bool IsError { get; private set; }

        public IOpenTracingSpan Span => this;

        public IReadOnlyDictionary<string, object> Tags
        {
            get
            {
                lock (_lock)
                {
                    return new Dictionary<string, object>(_tags, StringComparer.Ordinal);
                }
            }
        }

        internal OpenTracingSpan PreviousActive { get; }

        public IOpenTracingSpan TagAsError()
        {
            IsError = true;
            return SetTag("error", true);
        }

        public IOpenTracingSpan TagWith(OpenStringTag key, string value) => SetTag(Check.IsNotNull(key, nameof(key)).Key, value);

        public IOpenTracingSpan TagWith(OpenStringTag key, Guid? value) => SetTag(Check.IsNotNull(key, nameof(key)).Key, value?.ToString());

        public IOpenTracingSpan TagWith(OpenIntTag key, int? nullable) => SetTag(Check.IsNotNull(key, nameof(key)).Key, nullable);

        public IOpenTracingSpan TagWith(OpenBooleanTag key, bool? nullable) => SetTag(Check.IsNotNull(key, nameof(key)).Key, nullable);

        public IOpenTracingSpan TagWith(OpenDoubleTag key, double? nullable) => SetTag(Check.IsNotNull(key, nameof(key)).Key, nullable);

        /// <summary>
        /// Finishes the span (once) and hands it to the tracer.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                if (FinishTime.HasValue)
                {
                    return;
                }

                FinishTime = DateTimeOffset.UtcNow;
            }

            _tracer.Finish(this);
        }

        private IOpenTracingSpan SetTag(string key, object value)
        {
            lock (_lock)
            {
                // A null value removes the tag, as an absent value has nothing to record.
                if (value == null)
                {
                    _tags.Remove(key);
                }
                else
                {
                    _tags[key] = value;
                }
            }

            return this;
        }

        private static string NewId() => Guid.NewGuid().ToString("N");
    }
}

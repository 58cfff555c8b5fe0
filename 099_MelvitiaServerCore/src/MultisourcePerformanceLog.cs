/*
 * Pairs an OpenTracing span with a logger performance log under one title, so one operation can be
 * tagged and closed in one place. Either part may be missing: a null tracer or logger leaves the
 * matching property null. Every member uses null-conditional calls, so the part that is present
 * still works. The two factory methods differ only in the tag set given to the performance log.
 * TagWith overloads return the same instance for chaining, and Dispose closes the span first, then
 * the performance log.
 */
using System;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Server.Core.Service;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;

namespace Melvitia.Server.Core
{
    [SuppressMessage("Design", "CA1063:Implement IDisposable Correctly", Justification = "Debug")]
    internal sealed class MultiSourcePerformanceLog : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSourcePerformanceLog"/> class.
        /// This class will internally track a performance report and a telemetry event in OpenTracing.
        /// Remember to call <see cref="Dispose()"/> method when done.
        /// </summary>
        public MultiSourcePerformanceLog(IOpenTracer openTracer, ILogger logger, string title, string[] customPerformanceTags)
        {
            // The span is opened as the object is built, so the interval it covers runs from
            // construction until Dispose.
            OpenTracer = openTracer?.InternalTracer.CreateActiveInternalSpan(title);
            // Written at Debug level with the caller's tag array; a null logger yields a null
            // PerformanceLog rather than an error.
            PerformanceLog = logger?.CreatePerformanceLog(LogType.Debug, customPerformanceTags, null, title);
        }

        /// <summary>
        /// Creates a performance report.
        /// </summary>
        /// <param name="openTracer">OpenTracer</param>
        /// <param name="logger">Logger</param>
        /// <param name="title">Title of the report</param>
        /// <returns>A new instance</returns>
        public static MultiSourcePerformanceLog CreatePerformanceReport(IOpenTracer openTracer, ILogger logger, string title)
        {
            return new MultiSourcePerformanceLog(openTracer, logger, title, Tags.PerformanceReport);
        }

        /// <summary>
        /// Creates a performance data log.
        /// </summary>
        /// <param name="openTracer">OpenTracer</param>
        /// <param name="logger">Logger</param>
        /// <param name="title">Title of the report</param>
        /// <returns>A new instance</returns>
        public static MultiSourcePerformanceLog CreatePerformanceData(IOpenTracer openTracer, ILogger logger, string title)
        {
            return new MultiSourcePerformanceLog(openTracer, logger, title, Tags.PerformanceData);
        }

        public IOpenTracingScope OpenTracer { get; }

        public IPerformanceLog PerformanceLog { get; }

        public void Dispose()
        {
            OpenTracer?.Dispose();
            PerformanceLog?.Dispose();
        }

        public MultiSourcePerformanceLog TagWith(string key, string value)
        {
            // Each overload writes the same key to both sinks: a typed tag on the span and a
            // string pair on the performance log.
            OpenTracer?.TagWith(new OpenStringTag(key), value);
            PerformanceLog?.AddCustomProperties(KeyValuePairUtils.CreateStringPair(key, value));

            return this;
        }

        public MultiSourcePerformanceLog TagWith(string key, Guid value)
        {
            OpenTracer?.TagWith(new OpenStringTag(key), value);
            PerformanceLog?.AddCustomProperties(KeyValuePairUtils.CreateStringPair(key, value));

            return this;
        }

        public MultiSourcePerformanceLog TagWith(string key, int value)
        {
            OpenTracer?.TagWith(new OpenIntTag(key), value);
            PerformanceLog?.AddCustomProperties(KeyValuePairUtils.CreateStringPair(key, value));

            return this;
        }

        public MultiSourcePerformanceLog TagWith(string key, bool value)
        {
            OpenTracer?.TagWith(new OpenBooleanTag(key), value);
            PerformanceLog?.AddCustomProperties(KeyValuePairUtils.CreateStringPair(key, value));

            return this;
        }

        public MultiSourcePerformanceLog TagWith(string key, double value)
        {
            OpenTracer?.TagWith(new OpenDoubleTag(key), value);
            PerformanceLog?.AddCustomProperties(KeyValuePairUtils.CreateStringPair(key, value));

            return this;
        }

        public MultiSourcePerformanceLog TagWith(string key, string[] value)
        {
            // The span receives the array joined with newlines, so {"a","b"} becomes "a", a
            // newline, then "b". When a tracer is present, a null array throws from string.Join.
            OpenTracer?.TagWith(new OpenStringTag(key), string.Join(Environment.NewLine, value));
            PerformanceLog?.AddCustomProperties(KeyValuePairUtils.CreateStringPair(key, value));

            return this;
        }

        /// <summary>
        /// Marks the span as failed and records ex.ToString(), stack trace included, under the key
        /// Exception in both sinks. ex is dereferenced whenever either sink is present.
        /// </summary>
        public MultiSourcePerformanceLog TagAsError(Exception ex)
        {
            OpenTracer?.TagAsError();
            OpenTracer?.TagWith(new OpenStringTag("Exception"), ex.ToString());
            PerformanceLog?.AddCustomProperties(KeyValuePairUtils.CreateStringPair("Exception", ex.ToString()));

            return this;
        }
    }
}

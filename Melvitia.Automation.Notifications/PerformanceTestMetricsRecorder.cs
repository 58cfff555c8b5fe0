using System.Collections.Generic;
using System.Diagnostics.Metrics;

namespace Melvitia.Automation.Notifications
{
    /// <summary>
    /// Records each performance test's duration on the tray's performance meter, which the tray exports when
    /// telemetry export is configured.
    /// </summary>
    public sealed class PerformanceTestMetricsRecorder : IPerformanceTestMetricsRecorder
    {
        private static readonly Meter Meter = new Meter("Melvitia.Tray.PerformanceMetrics");
        private static readonly Histogram<int> Duration = Meter.CreateHistogram<int>("performance_test.duration", "ms");

        public void RecordDuration(string testName, string traceId, string? commitSha, int durationMs) =>
            Duration.Record(durationMs,
                new KeyValuePair<string, object?>("test.name", testName),
                new KeyValuePair<string, object?>("trace.id", traceId),
                new KeyValuePair<string, object?>("commit.sha", commitSha));
    }
}

namespace Melvitia.Automation.Notifications
{
    /// <summary>Keeps how long a performance test took, with the trace and build it ran on.</summary>
    public interface IPerformanceTestMetricsRecorder
    {
        void RecordDuration(string testName, string traceId, string? commitSha, int durationMs);
    }
}

using System;

namespace Autodesk.Http.CircuitBreaker
{
    /// <summary>
    /// When to stop calling a failing service: the share of failures over the sampling window (with at
    /// least the minimum number of calls) that opens the circuit, and how long it stays open.
    /// </summary>
    public sealed class CircuitBreakerConfig
    {
        public string Name { get; set; }

        public double FailureThreshold { get; set; } = 0.5;

        public int MinimumThroughput { get; set; } = 10;

        public TimeSpan SamplingWindow { get; set; } = TimeSpan.FromSeconds(30);

        public TimeSpan DurationOfBreak { get; set; } = TimeSpan.FromSeconds(30);
    }
}

using System;
using System.Diagnostics;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Runs a stopwatch for the lifetime of a using block.
    /// </summary>
    public sealed class StopwatchStartAndStop : IDisposable
    {
        private readonly Stopwatch _stopwatch;

        public StopwatchStartAndStop(Stopwatch stopwatch)
        {
            _stopwatch = stopwatch ?? throw new ArgumentNullException(nameof(stopwatch));
            _stopwatch.Start();
        }

        public void Dispose() => _stopwatch.Stop();
    }
}

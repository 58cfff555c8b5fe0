using System;
using System.Diagnostics;

namespace Melvitia.Common.Utilities.General;

/// <summary>Starts the stopwatch now and stops it when disposed, to time a using block.</summary>
public sealed class StopwatchStartAndStop : IDisposable
{
    public StopwatchStartAndStop(Stopwatch stopwatch)
    {
        Stopwatch = stopwatch ?? throw new ArgumentNullException(nameof(stopwatch));
        Stopwatch.Start();
    }

    public Stopwatch Stopwatch { get; }

    public void Dispose() => Stopwatch.Stop();
}

using System;

namespace Melvitia.Common.Utilities.Synchronization;

public static class LockUtil
{
    /// <summary>Runs the work while holding the monitor of gate, and returns its result.</summary>
    public static TResult RunLocked<TResult>(this object gate, Func<TResult> work)
    {
        lock (gate)
        {
            return work();
        }
    }

    /// <summary>Runs the work while holding the monitor of gate.</summary>
    public static void RunLocked(this object gate, Action work)
    {
        lock (gate)
        {
            work();
        }
    }
}

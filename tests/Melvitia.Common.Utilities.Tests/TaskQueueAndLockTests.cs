using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.Common.Utilities.Threading;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class TaskQueueAndLockTests
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

    [Fact]
    public void DistinctQueue_ProcessesEachWaitingItemOnce()
    {
        var processed = new ConcurrentBag<string>();
        var queue = new DistinctConcurrentTaskQueueFactory().CreateConcurrentTaskQueue<string>(item =>
        {
            processed.Add(item);
            return Task.CompletedTask;
        }, 2);

        queue.Pause();
        queue.Enqueue("a");
        queue.Enqueue("a");
        queue.Enqueue("b");
        queue.Resume();

        Assert.True(queue.AsyncShutdown(true).Wait(Timeout));
        Assert.Equal(new[] { "a", "b" }, processed.OrderBy(x => x, StringComparer.Ordinal));
        queue.Enqueue("c");
        Assert.Equal(2, processed.Count);
    }

    [Fact]
    public void DistinctQueue_ShutdownWithoutWaitingDropsQueuedItems()
    {
        var gate = new ManualResetEventSlim();
        var processed = new ConcurrentBag<int>();
        var queue = new DistinctConcurrentTaskQueue<int>(item =>
        {
            processed.Add(item);
            return Task.Run(() => gate.Wait(Timeout));
        }, 1);

        queue.Enqueue(1);
        queue.Enqueue(2);
        var shutdown = queue.AsyncShutdown(false);
        gate.Set();

        Assert.True(shutdown.Wait(Timeout));
        Assert.DoesNotContain(2, processed);
    }

    [Fact]
    public void DistinctQueue_RejectsWorkerCountBelowOne()
    {
        Assert.Throws<ArgumentOutOfRangeException>(() => new DistinctConcurrentTaskQueue<int>(_ => Task.CompletedTask, 0));
    }

    [Fact]
    public async Task DuplicateLock_SameKeyWaitsOtherKeyDoesNot()
    {
        var locks = new AsyncDuplicateLockFactory().CreateAsyncDuplicateLock<string>();
        await locks.LockAsync("x");

        var sameKey = locks.LockAsync("x");
        Assert.False(sameKey.IsCompleted);
        Assert.True(locks.LockAsync("y").Wait(Timeout));

        locks.Release("x");
        Assert.True(sameKey.Wait(Timeout));
        locks.Release("x");
        locks.Release("y");
    }
}

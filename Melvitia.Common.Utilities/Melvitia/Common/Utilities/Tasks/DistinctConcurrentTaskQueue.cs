using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Tasks;

/// <summary>
/// Processes queued items on up to workerCount workers, in order. An item already waiting is not
/// queued a second time. Paused, nothing new starts; shut down, nothing more is accepted.
/// </summary>
public sealed class DistinctConcurrentTaskQueue<T> : IDistinctConcurrentTaskQueue<T>
{
    private readonly object _lock = new object();
    private readonly Func<T, Task> _process;
    private readonly int _workerCount;
    private readonly LinkedList<T> _queue = new LinkedList<T>();
    private readonly HashSet<T> _waiting = new HashSet<T>();
    private readonly List<Task> _running = new List<Task>();
    private bool _paused;
    private bool _shutDown;

    public DistinctConcurrentTaskQueue(Func<T, Task> process, int workerCount)
    {
        if (workerCount < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(workerCount));
        }

        _process = process ?? throw new ArgumentNullException(nameof(process));
        _workerCount = workerCount;
    }

    public void Enqueue(T item)
    {
        lock (_lock)
        {
            if (_shutDown || !_waiting.Add(item))
            {
                return;
            }

            _queue.AddLast(item);
            StartWorkers();
        }
    }

    public void Pause()
    {
        lock (_lock)
        {
            _paused = true;
        }
    }

    public void Resume()
    {
        lock (_lock)
        {
            _paused = false;
            StartWorkers();
        }
    }

    public Task AsyncShutdown(bool waitForQueuedItems)
    {
        Task[] running;
        lock (_lock)
        {
            _shutDown = true;
            if (!waitForQueuedItems)
            {
                _queue.Clear();
                _waiting.Clear();
            }
            else
            {
                _paused = false;
                StartWorkers();
            }

            running = _running.ToArray();
        }

        return waitForQueuedItems ? WaitUntilEmptyAsync() : Task.WhenAll(running);
    }

    public void Dispose()
    {
        AsyncShutdown(false);
    }

    private async Task WaitUntilEmptyAsync()
    {
        while (true)
        {
            Task[] running;
            lock (_lock)
            {
                running = _running.ToArray();
            }

            if (running.Length == 0)
            {
                return;
            }

            await Task.WhenAll(running).ConfigureAwait(false);
        }
    }

    // Called under the lock.
    private void StartWorkers()
    {
        while (!_paused && _queue.Count > 0 && _running.Count < _workerCount)
        {
            var item = _queue.First!.Value;
            _queue.RemoveFirst();
            _waiting.Remove(item);
            Task worker = null!;
            worker = Task.Run(() => RunAsync(item, () => worker));
            _running.Add(worker);
        }
    }

    private async Task RunAsync(T item, Func<Task> self)
    {
        try
        {
            await _process(item).ConfigureAwait(false);
        }
        catch (Exception)
        {
            // The item's own code reports its failures; the queue goes on with the next item.
        }
        finally
        {
            lock (_lock)
            {
                _running.Remove(self());
                StartWorkers();
            }
        }
    }
}

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Common.Exceptions.ErrorReporting;

/// <summary>
/// A first-in first-out queue that holds each item once: enqueuing an item that is still waiting
/// does nothing. Readers wait asynchronously for the next item.
/// </summary>
public class DistinctConcurrentQueue<T>
{
    private readonly object _lock = new object();
    private readonly Queue<T> _queue = new Queue<T>();
    private readonly HashSet<T> _waiting;
    private readonly SemaphoreSlim _available = new SemaphoreSlim(0);

    public DistinctConcurrentQueue(IEqualityComparer<T>? comparer = null)
    {
        _waiting = new HashSet<T>(comparer ?? EqualityComparer<T>.Default);
    }

    public int Count
    {
        get
        {
            lock (_lock)
                return _queue.Count;
        }
    }

    /// <summary>Adds the item at the end unless it is already waiting; true when added.</summary>
    public bool Enqueue(T item)
    {
        lock (_lock)
        {
            if (!_waiting.Add(item))
                return false;
            _queue.Enqueue(item);
        }
        _available.Release();
        return true;
    }

    public void Enqueue(IEnumerable<T> items)
    {
        foreach (var item in items)
            Enqueue(item);
    }

    /// <summary>Takes the first item, waiting until there is one.</summary>
    public async Task<T> DequeueAsync(CancellationToken cancellationToken = default)
    {
        await _available.WaitAsync(cancellationToken).ConfigureAwait(false);
        lock (_lock)
        {
            var item = _queue.Dequeue();
            _waiting.Remove(item);
            return item;
        }
    }
}

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Threading;

/// <summary>One asynchronous lock per key: callers with the same key take turns, different keys don't wait.</summary>
public sealed class AsyncDuplicateLock<T> : IAsyncDuplicateLock<T>
{
    private readonly Dictionary<T, Entry> _entries = new Dictionary<T, Entry>();

    public Task LockAsync(T key)
    {
        Entry entry;
        lock (_entries)
        {
            if (!_entries.TryGetValue(key, out entry!))
            {
                entry = new Entry();
                _entries.Add(key, entry);
            }

            entry.Users++;
        }

        return entry.Semaphore.WaitAsync();
    }

    public void Release(T key)
    {
        Entry entry;
        lock (_entries)
        {
            entry = _entries[key];
            if (--entry.Users == 0)
            {
                _entries.Remove(key);
            }
        }

        entry.Semaphore.Release();
    }

    private sealed class Entry
    {
        public readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
        public int Users;
    }
}

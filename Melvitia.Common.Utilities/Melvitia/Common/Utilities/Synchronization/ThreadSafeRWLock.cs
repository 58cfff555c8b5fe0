using System;
using System.Threading;

namespace Melvitia.Common.Utilities.Synchronization;

/// <summary>Reader/writer lock whose holds are released by disposing them, on the thread that took them.</summary>
public sealed class ThreadSafeRWLock : IDisposable
{
    private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    public IDisposable ReaderLock()
    {
        _lock.EnterReadLock();
        return new Release(_lock.ExitReadLock);
    }

    public IDisposable WriterLock()
    {
        _lock.EnterWriteLock();
        return new Release(_lock.ExitWriteLock);
    }

    public void Dispose() => _lock.Dispose();

    private sealed class Release : IDisposable
    {
        private Action? _exit;

        public Release(Action exit) => _exit = exit;

        public void Dispose() => Interlocked.Exchange(ref _exit, null)?.Invoke();
    }
}

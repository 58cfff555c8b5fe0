using System;
using System.Threading;

namespace Melvitia.Common.Utilities.Synchronization;

public sealed class SynchronizationFactory : ISynchronizationFactory
{
    public IAsyncLock CreateAsyncLock() => new AsyncLock();

    public IAsyncReaderWriterLock CreateAsyncReaderWriterLock() => new AsyncReaderWriterLock();

    public IResourceLocker<T> CreateResourceLocker<T>(Func<T> getResource, string name)
        => new ResourceLocker<T>(new AsyncLock(), _ => getResource(), name);

    public IResourceLocker<T> CreateResourceLocker<T>(Func<IDisposable, T> getResourceOnLock, string name)
        => new ResourceLocker<T>(new AsyncLock(), getResourceOnLock, name);

    public Mutex CreateMutex(bool initiallyOwned, string name, out bool createdNew)
        => new Mutex(initiallyOwned, name, out createdNew);
}

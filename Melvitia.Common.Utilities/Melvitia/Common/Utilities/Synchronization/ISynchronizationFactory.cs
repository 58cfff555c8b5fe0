using System;
using System.Threading;

namespace Melvitia.Common.Utilities.Synchronization;

public interface ISynchronizationFactory
{
    IAsyncLock CreateAsyncLock();

    IAsyncReaderWriterLock CreateAsyncReaderWriterLock();

    IResourceLocker<T> CreateResourceLocker<T>(Func<T> getResource, string name);

    IResourceLocker<T> CreateResourceLocker<T>(Func<IDisposable, T> getResourceOnLock, string name);

    Mutex CreateMutex(bool initiallyOwned, string name, out bool createdNew);
}

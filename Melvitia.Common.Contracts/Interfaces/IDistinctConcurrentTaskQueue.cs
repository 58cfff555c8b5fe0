using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDistinctConcurrentTaskQueue<T> : IDisposable
{
    /// <summary>Queues an item unless the same item is already waiting.</summary>
    void Enqueue(T item);

    void Pause();

    void Resume();

    Task AsyncShutdown(bool waitForQueuedItems);
}

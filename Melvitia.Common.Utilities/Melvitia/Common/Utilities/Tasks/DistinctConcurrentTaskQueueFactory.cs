using System;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Tasks;

public sealed class DistinctConcurrentTaskQueueFactory : IDistinctConcurrentTaskQueueFactory
{
    public IDistinctConcurrentTaskQueue<T> CreateConcurrentTaskQueue<T>(Func<T, Task> process, int workerCount)
        => new DistinctConcurrentTaskQueue<T>(process, workerCount);
}

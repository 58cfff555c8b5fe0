using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDistinctConcurrentTaskQueueFactory
{
    IDistinctConcurrentTaskQueue<T> CreateConcurrentTaskQueue<T>(Func<T, Task> process, int workerCount);
}

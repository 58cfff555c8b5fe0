using System;
using System.Threading.Tasks;

namespace CloudFileApi.Utilities;

public interface ISerialTaskQueueFactory
{
	ISerialTaskQueue<T> CreateSerialTaskQueue<T>(Func<T, Task> processQueuedTask, Func<IDisposable> createObjectWhileRunning);
}

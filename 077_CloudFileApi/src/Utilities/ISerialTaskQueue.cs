using System.Collections.Generic;

namespace CloudFileApi.Utilities;

/// <summary>Runs queued items one after another; enumerates the items still waiting.</summary>
public interface ISerialTaskQueue<T> : IEnumerable<T>
{
	void Enqueue(T task);

	void Stop(bool flushRemaining, bool shouldWaitForCompletion);

	void Start();
}

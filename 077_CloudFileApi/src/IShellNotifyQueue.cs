using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Vanara.PInvoke;

namespace CloudFileApi;

/// <summary>Queues shell change notifications.</summary>
public interface IShellNotifyQueue
{
    void Enqueue(IShellNotifyAction action);

    void Start();
}

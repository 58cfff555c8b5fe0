using System;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Polls a remote subscription for changes until stopped; the event wakes it early.</summary>
    public interface ISyncLooper : IDisposable
    {
        AsyncManualResetEvent SyncEvent { get; }

        Task<bool> StartAsync();

        Task StopAsync();
    }
}

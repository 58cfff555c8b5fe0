/*
 * Main sync manager contract. It covers initializing, starting and stopping sync, pausing through
 * a returned IDisposable, and reporting a subscription's store engine type. It also inherits pause
 * state, disposal and the sync manager events.
 */
using Autodesk.Common.IO;
using SyncEngine;
using Melvitia.Core.SubscriptionManager;
using MediatR;
using System;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    internal interface ISyncManager : ISyncManagerPausedProvider, ISyncManagerEvents, IDisposable
    {
        Task InitializeAsync();
        Task StartSyncingAsync();
        Task StopSyncingAsync();
        IDisposable Pause();
        SyncStoreEngineType GetEngineType(ISubscription subscription);
    }
}

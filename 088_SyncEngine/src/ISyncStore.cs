using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    /// <summary>
    /// Disposing the store ends it. Go through LockStore or LockStoreForRead for every access.
    /// </summary>
    public interface ISyncStore : IDisposable
    {
        /// <summary>
        /// The caller member name is filled in by the compiler and tags who holds the lock.
        /// </summary>
        ISyncStoreActions LockStore([CallerMemberName] string callerMemberName = null);

        ISyncStoreReader LockStoreForRead([CallerMemberName] string callerMemberName = null);

        /// <summary>
        /// Gets the root tree identifier or subscriptions
        /// </summary>
        SyncObjectId TreeRootObjectId { get; }

        /// <summary>
        /// The engine type this store was opened with
        /// </summary>
        SyncStoreEngineType EngineType { get; }
    }
}

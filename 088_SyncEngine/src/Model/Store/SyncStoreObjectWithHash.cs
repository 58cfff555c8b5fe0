using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Newtonsoft.Json;

namespace SyncEngine.Model.Store
{
    /// <summary>
    /// A store object paired with the hash that is used to look it up in the store.
    /// </summary>
    public sealed class SyncStoreObjectWithHash<T> where T : ISyncStoreObject
    {
        /// <summary>
        /// Create a new pairing of a store object and its hash.
        /// </summary>
        /// <param name="syncObject">The underlying SyncObject</param>
        /// <param name="hash">Unique hash string for lookup</param>
        public SyncStoreObjectWithHash(T syncObject, string hash)
        {
            // Both values are required. The hash is not checked against the object, so the pairing
            // is only as accurate as the caller that builds it.
            Check.IsNotNull(syncObject, nameof(syncObject));
            Check.IsNotNull(hash, nameof(hash));

            SyncObject = syncObject;
            Hash = hash;
        }

        public T SyncObject { get; }

        public string Hash { get; }
    }
}

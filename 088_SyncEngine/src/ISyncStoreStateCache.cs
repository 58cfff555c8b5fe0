namespace SyncEngine
{
    /// <summary>
    /// Interface for keeping track of the store state and rebuilds
    /// </summary>
    public interface ISyncStoreStateCache
    {
        /// <summary>
        /// Used to track the last time a store was pruned so that it doesn't have to occur every time any store is created.
        /// </summary>
        void SetLastPrunedTime(string key);

        /// <summary>
        /// Tell the store if it needs to prune.
        /// </summary>
        bool NeedsPrune(string key);

        /// <summary>
        /// Remove the store which is associated with the key from the cache
        /// </summary>
        void RemoveKey(string key);
    }
}

namespace SyncEngine
{
    /// <summary>
    /// The type of engine the store was opened with
    /// </summary>
    public enum SyncStoreEngineType
    {
        /// <summary>
        /// Selects the storage engine backing the store.
        /// </summary>
        LiteDb,
        RocksDB
    };
}

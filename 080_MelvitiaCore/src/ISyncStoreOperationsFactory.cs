/*
 * Exposes store factory operations for two backends, LiteDB and RocksDB.
 */
namespace Melvitia.Core
{
    internal interface ISyncStoreOperationsFactory
    {
        ISyncStoreFactoryOperations LiteDbFactoryOperations { get; }
        ISyncStoreFactoryOperations RocksDbFactoryOperations { get; }
    }
}

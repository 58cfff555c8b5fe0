/*
 * Exposes the two engine operations objects through the common interface for the factory and the
 * migrator; a null argument throws ArgumentNullException.
 */
using System;

namespace Melvitia.Core
{
    internal class SyncStoreOperationsFactory : ISyncStoreOperationsFactory
    {
        public SyncStoreOperationsFactory(LiteDbStoreFactoryOperations liteDbFactoryOperations, RocksDbStoreFactoryOperations rocksDbFactoryOperations)
        {
            LiteDbFactoryOperations = liteDbFactoryOperations ?? throw new ArgumentNullException(nameof(liteDbFactoryOperations));
            RocksDbFactoryOperations = rocksDbFactoryOperations ?? throw new ArgumentNullException(nameof(rocksDbFactoryOperations));
        }

        public ISyncStoreFactoryOperations LiteDbFactoryOperations { get; }

        public ISyncStoreFactoryOperations RocksDbFactoryOperations { get; }
    }
}

using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Core.ConflictManagement;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using System;

namespace Melvitia.Core
{
    /// <summary>
    /// Represents a factory to create subscription info data structures.
    /// </summary>
    /// <seealso cref="ISubscriptionInfoFactory" />
    internal sealed class SubscriptionInfoFactory : ISubscriptionInfoFactory
    {
        private readonly IBackreferenceCacheFactory _backreferenceCacheFactory;

        /// <summary>
        /// The property cache factory.
        /// </summary>
        private readonly FileSystemProperties.IPropertyCacheFactory _propertyCacheFactory;

        /// <summary>
        /// The synchronize store factory.
        /// </summary>
        private readonly ISyncStoreFactory _syncStoreFactory;

        /// <summary>
        /// The synchronize store access factory.
        /// </summary>
        private readonly ISyncStoreAccessFactory _syncStoreAccessFactory;

        /// <summary>
        /// The synchronize manipulator factory.
        /// </summary>
        private readonly ISyncManipulatorFactory _syncManipulatorFactory;

        /// <summary>
        /// The remote file system resolver.
        /// </summary>
        private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionInfoFactory"/> class.
        /// </summary>
        /// <param name="backreferenceCacheFactory">The backreference cache factory.</param>
        /// <param name="propertyCacheFactory">The property cache factory.</param>
        /// <param name="syncStoreFactory">The synchronize store factory.</param>
        /// <param name="syncStoreAccessFactory">The synchronize store access factory.</param>
        /// <param name="syncManipulatorFactory">The synchronize manipulator factory.</param>
        /// <param name="remoteFileSystemResolver">The remote file system resolver.</param>
        /// <param name="logger">The logger.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if any parameter is null.
        /// </exception>
        public SubscriptionInfoFactory(
            IBackreferenceCacheFactory backreferenceCacheFactory,
            FileSystemProperties.IPropertyCacheFactory propertyCacheFactory,
            ISyncStoreFactory syncStoreFactory,
            ISyncStoreAccessFactory syncStoreAccessFactory,
            ISyncManipulatorFactory syncManipulatorFactory,
            IRemoteFileSystemResolver remoteFileSystemResolver,
            ILogger logger
            )
        {
            _backreferenceCacheFactory = backreferenceCacheFactory ?? throw new ArgumentNullException(nameof(backreferenceCacheFactory));
            _propertyCacheFactory = propertyCacheFactory ?? throw new ArgumentNullException(nameof(propertyCacheFactory));
            _syncStoreFactory = syncStoreFactory ?? throw new ArgumentNullException(nameof(syncStoreFactory));
            _syncStoreAccessFactory = syncStoreAccessFactory ?? throw new ArgumentNullException(nameof(syncStoreAccessFactory));
            _syncManipulatorFactory = syncManipulatorFactory ?? throw new ArgumentNullException(nameof(syncManipulatorFactory));
            _remoteFileSystemResolver = remoteFileSystemResolver ?? throw new ArgumentNullException(nameof(remoteFileSystemResolver));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Creates the subscription information.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        /// <param name="rootFolderPath">The root folder path.</param>
        /// <param name="syncLocalActions">The synchronize local actions.</param>
        /// <returns>
        /// The subscription information.
        /// </returns>
        public ISubscriptionInfo Create(ISubscription subscription, FileSystemPath rootFolderPath, ISyncLocalActions syncLocalActions)
        {
            // Store, backreference cache and property cache are all keyed by drive type plus store
            // key, so subscriptions sharing both would share these objects' backing data.
            ISyncStore store = _syncStoreFactory.CreateSyncStore(subscription.DriveType, subscription.FolderId, subscription.StoreKey);
            IBackreferenceCache backreferenceCache = _backreferenceCacheFactory.CreateBackreferenceCache(subscription.DriveType, subscription.StoreKey);
            FileSystemProperties.IPropertyCache propertyCache = _propertyCacheFactory.CreatePropertyCache(subscription.DriveType, subscription.StoreKey);
            IRemoteFileSystem remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(subscription.DriveType);
            // The store access must exist before the manipulator, which takes its subscription
            // path and store from it rather than from the subscription directly.
            ISyncStoreAccess syncStoreAccess = _syncStoreAccessFactory.Create(remoteFileSystem, subscription.SubscriptionFolderPath, subscription.FolderId, store);
            ISyncManipulator syncManipulator = _syncManipulatorFactory.Create(rootFolderPath, syncStoreAccess.SubscriptionPath, syncStoreAccess.Store, syncLocalActions, _logger);
            // Conflict resolver and delete tracker are built fresh per call and not tracked here,
            // so each Create gives independent instances even for the same subscription.
            ConflictResolver conflictResolver = new ConflictResolver(syncManipulator);
            PendingDeleteTracker pendingDeleteTracker = new PendingDeleteTracker(_logger);

            return new SubscriptionInfo(syncStoreAccess, syncManipulator, conflictResolver, backreferenceCache, propertyCache, subscription, pendingDeleteTracker);
        }

        /// <summary>
        /// Deletes the synchronize store based on the specified drive type and subscription folder identifier.
        /// </summary>
        /// <param name="driveType">The drive type.</param>
        /// <param name="subscriptionFolderId">The subscription folder identifier.</param>
        /// <param name="storeKey">The synchronize store key.</param>
        /// <param name="syncStore">The synchronize store.</param>
        /// <returns>
        /// <c>true</c> if the synchronize store was deleted; <c>false</c> otherwise.
        /// </returns>
        public bool DeleteSubscription(string driveType, FileSystemId subscriptionFolderId, string storeKey, ISyncStore syncStore)
        {
            // Only the store deletion decides the result; the property and backreference caches
            // are deleted regardless, so a false result can still leave the caches removed.
            bool result = _syncStoreFactory.DeleteSyncStore(driveType, subscriptionFolderId, storeKey, syncStore);
            // Runs even when the store was not deleted, and a throw from either cache deletion
            // skips the rest and loses the store result.
            _propertyCacheFactory.DeletePropertyCache(driveType, storeKey);
            _backreferenceCacheFactory.DeleteBackReferenceCache(driveType, storeKey);

            return result;
        }
    }
}

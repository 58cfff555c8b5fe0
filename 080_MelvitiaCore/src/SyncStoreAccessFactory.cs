/*
 * Builds SyncStoreAccess objects. The constructor checks the shared dependencies and captures them
 * in a closure, and each Create call adds the per-subscription remote file system, path, folder id
 * and store.
 */
using System;
using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using Autodesk.Extensions;

using SyncEngine;
using SyncEngine.Model;

using Melvitia.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core
{
    internal class SyncStoreAccessFactory : ISyncStoreAccessFactory
    {
        /// <summary>
        /// Holds the constructor's dependencies; each invocation builds a new SyncStoreAccess.
        /// </summary>
        private readonly Func<IRemoteFileSystem, FolderRelativePath, FileSystemId, ISyncStore, ISyncStoreAccess> _createFunc;

        public SyncStoreAccessFactory(ISyncOperations syncOperations, ISyncObjectFactory syncObjectFactory, ILogger logger)
        {
            Check.IsNotNull(syncOperations, nameof(syncOperations));
            Check.IsNotNull(syncObjectFactory, nameof(syncObjectFactory));
            Check.IsNotNull(logger, nameof(logger));

            this._createFunc = (remoteFileSystem, subscriptionPath, subscriptionFolderId, syncStore)
                => new SyncStoreAccess(remoteFileSystem, subscriptionPath, subscriptionFolderId, syncStore, syncOperations, syncObjectFactory, logger);
        }

        /// <summary>
        /// No argument checks are made here; the values go straight to the SyncStoreAccess
        /// constructor.
        /// </summary>
        public ISyncStoreAccess Create(IRemoteFileSystem remoteFileSystem, FolderRelativePath subscriptionPath, FileSystemId subscriptionFolderId, ISyncStore syncStore)
        {
            return _createFunc(remoteFileSystem, subscriptionPath, subscriptionFolderId, syncStore);
        }
    }
}

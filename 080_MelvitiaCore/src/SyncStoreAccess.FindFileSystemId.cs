using System;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal sealed partial class SyncStoreAccess
    {
        /// <summary>
        /// The id of the item at the path in the state the lookup reads (local or shared), or null
        /// when there is no such item.
        /// </summary>
        private FileSystemId FindFileSystemId<T>(RelativePath relativePath, Func<ISyncStoreReader, IRelativePath, T> lookup)
            where T : SyncObject
        {
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(FindFileSystemId)))
            {
                return lookup(storeReader, relativePath)?.ToFileSystemId();
            }
        }
    }
}

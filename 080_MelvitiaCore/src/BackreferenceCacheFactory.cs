/*
 * Creates and deletes back-reference cache database files, one for each drive type and store key.
 * Both operations resolve the file through SubscriptionStorePathResolver from the configured
 * parent folder and the ".brcache.db" suffix. For the same drive type and store key,
 * DeleteBackReferenceCache therefore removes the file that CreateBackreferenceCache would open.
 */
using System;
using System.IO;
using Melvitia.Core.Utils;
using Melvitia.LiteDatabase;
using Melvitia.RemoteFileSystem.Contracts;
using Microsoft.Extensions.Options;
using Autodesk.Common.IO;
using File = System.IO.File;

namespace Melvitia.Core
{
    internal sealed class BackreferenceCacheFactory : IBackreferenceCacheFactory
    {
        private readonly BackreferenceCacheFactoryOptions _options;
        private readonly ILiteDatabaseFactory _databaseFactory;
        private readonly IRemoteFileSystemCommonFactory _fileReferenceFactory;
        private readonly IFileReferenceMetaSerializer _fileReferenceMetaSerializer;

        public BackreferenceCacheFactory(ILiteDatabaseFactory databaseFactory, IRemoteFileSystemCommonFactory fileReferenceFactory, IFileReferenceMetaSerializer fileReferenceMetaSerializer, IOptions<BackreferenceCacheFactoryOptions> options)
        {
            _databaseFactory = databaseFactory ?? throw new ArgumentNullException(nameof(databaseFactory));
            _fileReferenceFactory = fileReferenceFactory ?? throw new ArgumentNullException(nameof(fileReferenceFactory));
            _fileReferenceMetaSerializer = fileReferenceMetaSerializer ?? throw new ArgumentNullException(nameof(fileReferenceMetaSerializer));
            // Options are read once here, and later configuration changes do not reach this
            // instance.
            _options = options.Value;
        }

        public IBackreferenceCache CreateBackreferenceCache(string driveType, string storeKey)
        {
            FilePath databaseUri = GetBackreferenceCacheLocation(driveType, storeKey);
            // Each call builds a new cache that opens its own database handle; the caller owns
            // that object and disposes it.
            return new BackreferenceCache(
                _databaseFactory,
                _fileReferenceFactory,
                _fileReferenceMetaSerializer,
                new BackreferenceCache.Options(databaseUri));
        }

        public void DeleteBackReferenceCache(string driveType, string storeKey)
        {
            FilePath dbLocation = GetBackreferenceCacheLocation(driveType, storeKey);
            // A missing file is not an error, so deleting a cache that was never created does
            // nothing.
            if (File.Exists(dbLocation))
            {
                File.Delete(dbLocation);
            }
        }

        private FilePath GetBackreferenceCacheLocation(string driveType, string storeKey)
        {
            return SubscriptionStorePathResolver.GetStorePath(_options.ParentFolder, driveType, storeKey, ".brcache.db");
        }
    }
}

/*
 * Keeps a LiteDB store of back references, rows that link a child relative path to a parent
 * file-system reference, so callers can ask which parents point at a given child. Each public
 * operation goes through RunWithBackreferenceCache, which fetches the "refs" collection and runs
 * the work with a lock and a failure message naming the operation and the database file. The
 * database opens in the constructor and closes in Dispose, which takes the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Utilities;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.LiteDatabase;
using Melvitia.RemoteFileSystem.Contracts;
using LiteDB;
using SyncEngine;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Core
{
    public sealed class BackreferenceCache : IBackreferenceCache
    {
        public sealed class Options
        {
            public Options(FilePath databaseLocation)
            {
                DatabaseLocation = databaseLocation;
            }

            public FilePath DatabaseLocation { get; }
        }
        
        private readonly ILiteDatabase _db;
        private readonly string _databaseLocation;
        private readonly IRemoteFileSystemCommonFactory _fileReferenceSystemIdFactory;
        private readonly IFileReferenceMetaSerializer _fileReferenceMetaSerializer;
        /// <summary>
        /// Passed along with every collection operation and taken by Dispose, so disposal and
        /// queries on this instance share one lock.
        /// </summary>
        private readonly object _dbLock = new object();
        private bool _disposed;
        
        public BackreferenceCache(ILiteDatabaseFactory databaseFactory, IRemoteFileSystemCommonFactory fileReferenceFactory, IFileReferenceMetaSerializer fileReferenceMetaSerializer, Options options)
        {
            Check.IsNotNull(options, nameof(options));
            databaseFactory = databaseFactory ?? throw new ArgumentNullException(nameof(databaseFactory));
            _fileReferenceSystemIdFactory = fileReferenceFactory ?? throw new ArgumentNullException(nameof(fileReferenceFactory));
            _fileReferenceMetaSerializer = fileReferenceMetaSerializer ?? throw new ArgumentNullException(nameof(fileReferenceMetaSerializer));
            _databaseLocation = options.DatabaseLocation.Value;
            _db = databaseFactory.CreateDirectLiteDatabaseForLocation(_databaseLocation);
            
            
            var collection = GetCollection();
            // Non-unique indexes on the two fields that the queries and deletes filter by; a child
            // can appear in several rows, one for each parent.
            collection.EnsureIndex(x => x.ChildPath, false);
            collection.EnsureIndex(x => x.ParentId, false);
        }

        private ILiteCollection<Record> GetCollection() => _db.GetCollection<Record>("refs", BsonAutoId.ObjectId);

        public void AddBackReference(FileRelativePath child, IFileSystemReference parentId)
        {
            RunWithBackreferenceCache(collection =>
            {
                var parentPath = parentId.FileSystemId.UniqueId;
                // Remove any possible already added/stale references for the specified parent
                collection.DeleteMany(x => x.ParentId == parentPath.Value);
                // A null id makes Record create a fresh ObjectId. Example: after
                // AddBackReference(A, P) and then AddBackReference(B, P), only the B row remains
                // for P, so GetBackReferences(A) no longer returns P.
                collection.Insert(new Record(null, child.Value, parentPath.Value, parentId.FileSystemId.MetaData, _fileReferenceMetaSerializer.Serialize(parentId.ReferenceData)));
            }, "add back reference in");
        }

        public void RemoveBackReference(FileRelativePath child)
        {
            RunWithBackreferenceCache(collection =>
            {
                // Removes the child's rows for all parents at once.
                collection.DeleteMany(x => x.ChildPath == child.Value);
            }, "remove back reference from");
        }

        public IReadOnlyCollection<IFileSystemReference> GetBackReferences(FileRelativePath child)
        {
            return RunWithBackreferenceCache(collection =>
            {
                var rows = collection.Find(x => x.ChildPath == child.Value) ?? Array.Empty<Record>();

                var list = new List<IFileSystemReference>();
                // Rows are read and turned into references here, inside the guarded call; a stored
                // null reference metadata reaches the factory as an empty string.
                list.AddRange(rows.Select(x => _fileReferenceSystemIdFactory.CreateFileSystemReference(x.ParentId, x.ParentMetadata, x.ReferenceMetadata ?? string.Empty)));
                return list.ToList().AsReadOnly();
            }, "read back references from");
        }
        
        private void RunWithBackreferenceCache(Action<ILiteCollection<Record>> work, string operationClause)
        {
            this.RunWithBackreferenceCache(work.ToFunc(), operationClause);
        }

        private TResult RunWithBackreferenceCache<TResult>(Func<ILiteCollection<Record>, TResult> work, string operationClause)
        {
            // Example: "add back reference in" yields "Failed to add back reference in back
            // reference cache at '<location>'".
            var error = $"Failed to {operationClause} back reference cache at '{_databaseLocation}'";
            return LiteDbUtil.RunWithCollectionThrowing(_dbLock, GetCollection, work, error);
        }

        /// <summary>
        /// Shape of one stored document; LiteDB rebuilds it through the BsonCtor constructor, so a
        /// stored row missing child path, parent id or parent metadata throws on read, while
        /// reference metadata may be null.
        /// </summary>
        internal sealed class Record
        {
            [BsonCtor]
            public Record(ObjectId id, string childPath, string parentId, string parentMetadata, string referenceMetaData)
            {
                Id = id ?? ObjectId.NewObjectId();
                ChildPath = childPath ?? throw new ArgumentNullException(nameof(childPath));
                ParentId = parentId ?? throw new ArgumentNullException(nameof(parentId));
                ParentMetadata = parentMetadata ?? throw new ArgumentNullException(nameof(parentMetadata));
                ReferenceMetadata = referenceMetaData;
            }

            [BsonId]
            public ObjectId Id { get; }

            public string ChildPath { get; }

            public string ParentId { get; }

            public string ParentMetadata { get; }

            public string? ReferenceMetadata { get; }
        }

        /// <summary>
        /// A second call does nothing because the flag is checked under the lock, and taking the
        /// lock makes disposal wait while another thread holds it.
        /// </summary>
        public void Dispose()
        {
            lock (_dbLock)
            {
                if (!_disposed)
                {
                    _disposed = true;
                    _db.Dispose();
                }
            }
        }
    }
}

using System;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Newtonsoft.Json;

namespace SyncEngine.Model.Store
{
    /// <summary>
    /// A record to store all sync files. Hold the hash reference to this record for use anywhere the object is needed
    /// and just access the store with it to lookup the results.
    /// </summary>
    public sealed class SyncStoreFile : ISyncStoreObject
    {
        /// <summary>
        /// The id is serialized under the key "Id" from a private string, while the public Id
        /// property is ignored by the serializer. The stored form therefore stays a plain string.
        /// </summary>
        [JsonProperty("Id")]
        private readonly string _id;

        /// <summary>
        /// Create a new document record from a serializer.
        /// </summary>
        /// <param name="id">File ID</param>
        /// <param name="version">Version of this file ID</param>
        /// <param name="size">Size of this file</param>
        /// <param name="createdAt">Original created date</param>
        /// <param name="modifiedAt">Last modified date</param>
        /// <param name="providerMetadata">Metadata provided by the server for this file object.</param>
        public SyncStoreFile(SyncObjectId id, long version, long size, DateTimeOffset createdAt,
            DateTimeOffset modifiedAt, string providerMetadata)
            : this(id.Value, version, size, createdAt, modifiedAt, providerMetadata)
        {
        }

        /// <summary>
        /// The serializer uses this overload. A null or whitespace id is rejected, but
        /// ProviderMetadata may be null here, unlike on SyncObject.
        /// </summary>
        [JsonConstructor]
        public SyncStoreFile(string id, long version, long size, DateTimeOffset createdAt,
            DateTimeOffset modifiedAt, string providerMetadata)
        {
            Check.IsNotNullOrWhitespace(id, nameof(id));
            
            _id = id;
            Version = version;
            Size = size;
            CreatedAt = createdAt;
            ModifiedAt = modifiedAt;
            ProviderMetadata = providerMetadata;
        }

        /// <summary>
        /// A new SyncObjectId is built on every read. This is cheap, and it keeps the serialized
        /// field a plain string.
        /// </summary>
        [JsonIgnore]
        public SyncObjectId Id => new SyncObjectId(_id);

        public long Version { get; }

        public long Size { get; }

        public DateTimeOffset CreatedAt { get; }

        public DateTimeOffset ModifiedAt { get; }

        public string ProviderMetadata { get; }

        /// <summary>
        /// The record is already in canonical form, so it returns itself.
        /// </summary>
        public ISyncStoreObject Normalize() => this;
    }
}

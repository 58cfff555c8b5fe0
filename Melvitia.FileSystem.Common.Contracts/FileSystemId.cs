using System;
using System.IO;
using System.Text;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>
    /// Value type of <see cref="IFileSystemId"/>: equal when the unique ids are equal (the
    /// metadata only helps to address the item). Serialises to the bytes kept as a placeholder's
    /// identity.
    /// </summary>
    public sealed class FileSystemId : IFileSystemId, IEquatable<FileSystemId>
    {
        private const string TemporaryPrefix = "tmp-";

        public FileSystemId(SyncObjectId uniqueId, string metaData)
        {
            UniqueId = uniqueId;
            MetaData = metaData ?? string.Empty;
        }

        public FileSystemId(string uniqueId, string metaData)
            : this(new SyncObjectId(uniqueId), metaData)
        {
        }

        public SyncObjectId UniqueId { get; }

        public string MetaData { get; }

        public static SyncObjectId MakeTemporaryUniqueId() => new SyncObjectId(TemporaryPrefix + Guid.NewGuid().ToString("N"));

        public static FileSystemId MakeTemporaryId() => new FileSystemId(MakeTemporaryUniqueId(), string.Empty);

        public static bool IsTemporaryUniqueId(SyncObjectId uniqueId) => uniqueId.Value.StartsWith(TemporaryPrefix, StringComparison.Ordinal);

        /// <summary>True for an id made locally (<see cref="MakeTemporaryId"/>) that has no server identity yet.</summary>
        public bool IsTemporaryId => IsTemporaryUniqueId(UniqueId);

        public byte[] Serialize()
        {
            using var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(UniqueId.Value);
                writer.Write(MetaData);
            }
            return stream.ToArray();
        }

        public static FileSystemId Deserialize(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            using var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            var uniqueId = reader.ReadString();
            var metaData = reader.ReadString();
            return new FileSystemId(new SyncObjectId(uniqueId), metaData);
        }

        public bool Equals(FileSystemId other) => other is not null && UniqueId.Equals(other.UniqueId);

        public override bool Equals(object obj) => obj is FileSystemId other && Equals(other);

        public override int GetHashCode() => UniqueId.GetHashCode();

        public override string ToString() => UniqueId.Value;

        public static bool operator ==(FileSystemId left, FileSystemId right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(FileSystemId left, FileSystemId right) => !(left == right);
    }
}

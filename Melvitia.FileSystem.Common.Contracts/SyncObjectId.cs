using System;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>
    /// The unique id of a synced object (the server's id, or a temporary one for an object the
    /// server has not seen yet). Compared ordinally.
    /// </summary>
    public readonly struct SyncObjectId : IEquatable<SyncObjectId>, IComparable<SyncObjectId>
    {
        public static readonly SyncObjectId Empty = new SyncObjectId(string.Empty);

        /// <summary>Stands for "no parent": the parent of a root.</summary>
        public static readonly SyncObjectId InvalidSyncObjectId = new SyncObjectId("<invalid>");

        private readonly string _value;

        public SyncObjectId(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Value => _value ?? string.Empty;

        public bool Equals(SyncObjectId other) => string.Equals(Value, other.Value, StringComparison.Ordinal);

        public int CompareTo(SyncObjectId other) => string.CompareOrdinal(Value, other.Value);

        public override bool Equals(object obj) => obj is SyncObjectId other && Equals(other);

        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Value);

        public override string ToString() => Value;

        public static bool operator ==(SyncObjectId left, SyncObjectId right) => left.Equals(right);

        public static bool operator !=(SyncObjectId left, SyncObjectId right) => !left.Equals(right);
    }
}

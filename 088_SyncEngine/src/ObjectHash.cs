/*
 * Wraps a hash string as a typed identifier with implicit conversions both ways. A null string
 * converts to a null ObjectHash, and ToString returns the raw value.
 */
using System.Diagnostics.CodeAnalysis;
using SyncEngine.Model;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    public sealed class ObjectHash : StringIdentifierBase, IObjectHash
    {
        public ObjectHash(string value)
            : base(value)
        {
        }

        public static implicit operator string(ObjectHash s) => s.ToString();

        [return: NotNullIfNotNull("s")]
        public static implicit operator ObjectHash(string s) => s == null ? null : new ObjectHash(s);

        public override string ToString() => Value;
    }
}

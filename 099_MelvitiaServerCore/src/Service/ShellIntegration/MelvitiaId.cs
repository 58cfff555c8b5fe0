/*
 * Identifies an item by a data source GUID and a normalized relative path, and turns that pair
 * into a compact string and back. Every constructor funnels into one private constructor, which
 * rejects an empty GUID unless told otherwise and normalizes the path. Equals, the operators and
 * GetHashCode compare the path without regard to case. Serialize joins the version, the GUID and
 * the upper-cased path with '|', deflates the UTF-8 text and encodes it with
 * Convert.ToBase16KString. Deserialize reverses those steps and checks each piece.
 */
using System;
using System.Globalization;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Text;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using Melvitia.Server.Core.Providers;

namespace Melvitia.Server.Core.Service.ShellIntegration
{
    [DataContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1", Name = "CIId")]
    public sealed class MelvitiaId
    {
        private const string CurrentVersion = "1";

        /// <summary>
        /// allowEmptyGuid lets DefaultSerialized and the CreateAllowingEmptyGuid paths build an id
        /// for Guid.Empty; every other route throws ArgumentOutOfRangeException for it.
        /// </summary>
        private MelvitiaId(Guid dataSourceId, string relativePath, bool allowEmptyGuid)
        {
            if (!allowEmptyGuid && dataSourceId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(dataSourceId));
            }
            // If passed null we will just default to the empty path, otherwise normalize it
            // We do this here immediately to ensure the path value remains the same throughout the object regardless of future setting
            Version = CurrentVersion;
            DataSourceId = dataSourceId;
            RelativePath = relativePath != null ? new RelativePath(relativePath).Value : string.Empty;
        }

        internal MelvitiaId(Guid dataSourceId, string relativePath) : this(dataSourceId, relativePath, false) { }

        private MelvitiaId(CoreItem coreItem, bool allowEmptyGuid) : this(coreItem.DataSourceId, (string)coreItem.RelativePath, allowEmptyGuid) { }

        internal MelvitiaId(CoreItem coreItem) : this(coreItem.DataSourceId, (string)coreItem.RelativePath) { }

        internal static MelvitiaId CreateAllowingEmptyGuid(CoreItem coreItem, bool allowEmptyGuid = false)
        {
            return new MelvitiaId(coreItem, allowEmptyGuid);
        }

        internal string Version { get; }

        public Guid DataSourceId { get; }

        public string RelativePath { get; }

        public override int GetHashCode()
        {
            // The path is upper-cased before hashing to match Equals, which ignores case, so
            // "Docs" and "DOCS" with the same GUID get the same hash.
            return DataSourceId.GetHashCode() ^ RelativePath.ToUpperInvariant().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as MelvitiaId;
            if ((object)other == null)
            {
                return false;
            }

            return other.RelativePath.Equals(this.RelativePath, StringComparison.OrdinalIgnoreCase) &&
                   other.DataSourceId.Equals(this.DataSourceId);
        }

        public static bool operator ==(MelvitiaId left, MelvitiaId right)
        {
            // A null left side equals only a null right side; otherwise Equals returns false for a
            // null right side.
            return (object)left != null ? left.Equals(right) : (object)right == null;
        }

        public static bool operator !=(MelvitiaId left, MelvitiaId right)
        {
            return !(left == right);
        }

        internal string Serialize()
        {
            // Because the path is upper-cased here, a deserialized id can differ in case from the
            // original yet still compare equal to it.
            var itemInfo = new[] { Version, DataSourceId.ToString("D", CultureInfo.InvariantCulture).ToUpperInvariant(), RelativePath.ToUpperInvariant() };
            return StringCompression.Deflate(string.Join("|", itemInfo),
                                             Encoding.UTF8.GetBytes, Melvitia.Common.Utilities.Convert.ToBase16KString, CompressionLevel.Fastest);
        }

        private static MelvitiaId Deserialize(string serializedItemId, bool allowEmptyGuid)
        {
            var itemInfo = StringCompression.DeflateDecompress(serializedItemId, Melvitia.Common.Utilities.Convert.FromBase16KString, Encoding.UTF8.GetString).Split('|');
            // Exactly three '|'-separated fields are required, so a path that contains '|' splits
            // into more fields and is rejected here.
            if (itemInfo.Length != 3)
            {
                throw new ArgumentOutOfRangeException(nameof(serializedItemId));
            }
            // A version other than CurrentVersion throws before anything else is parsed;
            // Guid.Parse below throws FormatException on a malformed GUID field.
            if (itemInfo[0] != CurrentVersion)
            {
                throw new InvalidOperationException();
            }
            var dataSourceId = Guid.Parse(itemInfo[1]);
            var relativePath = itemInfo[2];

            return new MelvitiaId(dataSourceId, relativePath, allowEmptyGuid);
        }

        internal static MelvitiaId Deserialize(string serializedItemId)
        {
            return Deserialize(serializedItemId, false);
        }

        internal static MelvitiaId DeserializeAllowingEmptyGuid(string serializedItemId, bool allowEmptyGuid = false)
        {
            return Deserialize(serializedItemId, allowEmptyGuid);
        }

        /// <summary>
        /// Serializing an empty GUID with an empty path gives the shortest possible key;
        /// ShellMelvitiaItemId.MinimumCount depends on it.
        /// </summary>
        internal static readonly string DefaultSerialized = new MelvitiaId(Guid.Empty, string.Empty, true).Serialize();
    }
}

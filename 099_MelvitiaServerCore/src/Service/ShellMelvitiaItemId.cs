/*
 * Parses one shell item's raw bytes into this program's item identity: a string id, decoded as a
 * MelvitiaId, and a display name. Create reads a fixed binary layout after the 2-byte size. The
 * layout is two skipped bytes, a fingerprint GUID, a version byte, an item type of 2 or 3, a flag
 * and a 32-bit value. Then come length-prefixed UTF-16 strings for the id, name and icon, an int,
 * a flag and a final string. Items that are too short, or carry another fingerprint or version,
 * give null, meaning they are not these items; items that match those checks but break the layout
 * throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Melvitia.Server.Core.Service.ShellIntegration;

namespace Melvitia.Server.Core.Service
{
    internal sealed class ShellMelvitiaItemId
    {
        private const byte Version = 7;
        /// <summary>
        /// Shorter pidl items are rejected without parsing; the threshold is the UTF-16 byte size
        /// of a serialized empty MelvitiaId, since that string must appear in every item.
        /// </summary>
        internal static readonly int MinimumCount = MelvitiaId.DefaultSerialized.Length * 2;
        private static readonly Guid Fingerprint = new Guid("{D3C4BAA9-B191-4B93-BA41-1351EFD3875F}");

        private readonly string _id;
        private readonly MelvitiaId _melvitiaId;
        private readonly string _name;

        /// <summary>
        /// Reads a variable-width length. A byte below 0xFF is the length; 0xFF is followed by a
        /// UInt16, and a UInt16 of 0xFFFF is followed by a UInt32. A UInt16 of 0xFFFE is skipped
        /// and the prefix is read again. For example, FF 10 00 gives 16 and FF FE FF 05 gives 5.
        /// </summary>
        private static int AfxReadStringLength(BinaryReader r)
        {
            byte lo = r.ReadByte();
            if (lo < byte.MaxValue)
            {
                return lo;
            }
            ushort hi = r.ReadUInt16();
            if (hi == ushort.MaxValue - 1)
            {
                lo = r.ReadByte();
                if (lo < byte.MaxValue)
                {
                    return lo;
                }
                hi = r.ReadUInt16();
            }

            if (hi < ushort.MaxValue)
            {
                return hi;
            }
            uint res = r.ReadUInt32();
            if (res < uint.MaxValue)
            {
                return (int)res;
            }
            throw new InvalidOperationException();
        }

        private static string ReadCString(BinaryReader reader, Encoding encoding)
        {
            int length = AfxReadStringLength(reader);
            // The length counts characters, so UTF-16 text takes two bytes each; a length of 5
            // reads 10 bytes.
            int actualLength = length * (encoding.IsSingleByte ? 1 : 2);
            byte[] bytes = reader.ReadBytes(actualLength);
            return encoding.GetString(bytes);
        }

        private static Guid ReadGuid(BinaryReader reader)
        {
            // BinaryReader reads the three leading fields little-endian, which is the same 16-byte
            // layout that Guid(byte[]) expects.
            int data1 = reader.ReadInt32();
            short data2 = reader.ReadInt16();
            short data3 = reader.ReadInt16();
            byte[] data4 = reader.ReadBytes(8);
            return new Guid(data1, data2, data3, data4);
        }

        internal static ShellMelvitiaItemId Create(ShellItemId shellItemId)
        {
            return CreateAllowingEmptyGuid(shellItemId);
        }

        internal static ShellMelvitiaItemId CreateAllowingEmptyGuid(ShellItemId shellItemId, bool allowEmptyGuid = false)
        {
            if (shellItemId == null)
            {
                throw new ArgumentNullException(nameof(shellItemId));
            }
            if (shellItemId.Count < MinimumCount)
            {
                return null;
            }
            using (var mem = new MemoryStream(shellItemId.Bytes.ToArray()))
            using (var reader = new BinaryReader(mem))
            {
                // The size prefix and the next two bytes are read only to skip them, since
                // ShellItemId has already checked the size.
                reader.ReadInt16();
                reader.ReadBytes(2);
                if (ReadGuid(reader) != Fingerprint)
                {
                    return null;
                }
                if (reader.ReadByte() != Version)
                {
                    return null;
                }
                byte id = reader.ReadByte();
                // Once the fingerprint and version match, a wrong type byte counts as a corrupt
                // item and throws instead of returning null.
                if (id != 2 && id != 3)
                {
                    throw new InvalidOperationException("unknown item type");
                }
                reader.ReadBoolean();
                reader.ReadUInt32();
                var unicodeEncoding = new UnicodeEncoding();
                string idString = ReadCString(reader, unicodeEncoding);
                string name = ReadCString(reader, unicodeEncoding);
                if (string.IsNullOrEmpty(name))
                {
                    throw new InvalidOperationException("empty name not allowed");
                }
                // An item with the placeholder name shown and no id is treated as not one of these
                // items; a blank id with any other name throws.
                if (string.IsNullOrWhiteSpace(idString))
                {
                    if (name == "<CJalranixMelvitiaEZMFCFolder>")
                    {
                        return null;
                    }
                    throw new InvalidOperationException("no id, yet other bytes match");
                }
                string iconString = ReadCString(reader, unicodeEncoding);
                if (iconString == null)
                {
                    throw new InvalidOperationException("icon should not be null");
                }
                reader.ReadInt32();
                reader.ReadBoolean();
                // The icon string and this string are read only to check the layout; the MelvitiaId
                // is rebuilt from idString instead.
                string melvitiaIdString = ReadCString(reader, unicodeEncoding);
                if (melvitiaIdString == null)
                {
                    throw new InvalidOperationException("melvitia Id should not be null");
                }
                return new ShellMelvitiaItemId(idString, name, allowEmptyGuid);
            }
        }

        /// <summary>
        /// Returns false only in the cases where Create returns null; malformed items that make
        /// Create throw make this throw too, and an empty GUID is not accepted here.
        /// </summary>
        public static bool IsValid(ShellItemId shellItemId)
        {
            return Create(shellItemId) != null;
        }

        private ShellMelvitiaItemId(string id, string name, bool allowEmptyGuid = false)
        {
            // A whitespace id or an empty name throws ArgumentNullException even though neither is
            // null; these checks also guard callers other than Create.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException(nameof(id));
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            _id = id;
            // Id holds the serialized MelvitiaId, so an id that does not decode throws here.
            _melvitiaId = MelvitiaId.DeserializeAllowingEmptyGuid(Id, allowEmptyGuid);
            _name = name;
        }

        public string Id => _id;

        public MelvitiaId MelvitiaId => _melvitiaId;

        public string Name => _name;

    }
}

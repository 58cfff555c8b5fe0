/*
 * Encodes a typed key (an integer, GUID or string) as a shell item ID byte block and decodes it
 * back. Build lays out a two-byte total size, a magic byte at index 2, a type byte at index 3 and
 * the payload from index 4, padding the block to a multiple of four. Value decodes the payload
 * according to the type byte. IsValid checks the header and type without building an object, and
 * From dispatches raw bytes to the typed subclass that matches the type byte.
 */
using System;
using System.Text;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    public class KeyShellItemId : ShellItemId
    {
        /// <summary>
        /// Marks blocks built by this class; From and IsValid reject data whose third byte differs.
        /// </summary>
        internal const byte _magicByte = 0xAE;

        /// <summary>
        /// Guid.ToByteArray gives 16 bytes, so a GUID block is 4 + 16 = 20 bytes and needs no
        /// padding.
        /// </summary>
        public KeyShellItemId(Guid value) : base(Build(KeyShellItemIdType.Guid, value.ToByteArray())) {}

        public KeyShellItemId(sbyte value) : base(Build(KeyShellItemIdType.SByte, new byte[] { (byte)value })) {}
        public KeyShellItemId(byte value) : base(Build(KeyShellItemIdType.Byte, new byte[] {value })) {}
        public KeyShellItemId(short value) : base(Build(KeyShellItemIdType.Int16, BitConverter.GetBytes(value))) {}
        public KeyShellItemId(ushort value) : base(Build(KeyShellItemIdType.UInt16, BitConverter.GetBytes(value))) {}
        public KeyShellItemId(int value) : base(Build(KeyShellItemIdType.Int32, BitConverter.GetBytes(value))) {}
        public KeyShellItemId(uint value) : base(Build(KeyShellItemIdType.UInt32, BitConverter.GetBytes(value))) {}
        public KeyShellItemId(long value) : base(Build(KeyShellItemIdType.Int64, BitConverter.GetBytes(value))) {}
        public KeyShellItemId(ulong value) : base(Build(KeyShellItemIdType.UInt64, BitConverter.GetBytes(value))) {}
        /// <summary>
        /// The IntPtr is always widened to eight bytes, so the block layout is the same in 32-bit
        /// and 64-bit processes.
        /// </summary>
        public KeyShellItemId(IntPtr value) : base(Build(KeyShellItemIdType.IntPtr, BitConverter.GetBytes(value.ToInt64()))) {}
        /// <summary>
        /// Strings go through the Build overload that adds a two-byte UTF-8 length prefix.
        /// </summary>
        public KeyShellItemId(string value) : base(Build(value)) {}

        protected KeyShellItemId(byte[] data) : base(data) {}

        public override bool IsKnown => true;

        public virtual KeyShellItemIdType Type => (KeyShellItemIdType)Data[3];

        /// <summary>
        /// Multi-byte values are decoded with BitConverter at offset 4, in the same machine byte
        /// order that Build used to write them.
        /// </summary>
        public virtual object Value {
            get {
                switch (Type) {
                    case KeyShellItemIdType.SByte:
                        return (sbyte)Data[4];
                    case KeyShellItemIdType.Byte:
                        return Data[4];
                    case KeyShellItemIdType.Int16:
                        return BitConverter.ToInt16(Data, 4);
                    case KeyShellItemIdType.UInt16:
                        return BitConverter.ToUInt16(Data, 4);
                    case KeyShellItemIdType.Int32:
                        return BitConverter.ToInt32(Data, 4);
                    case KeyShellItemIdType.UInt32:
                        return BitConverter.ToUInt32(Data, 4);
                    case KeyShellItemIdType.Int64:
                        return BitConverter.ToInt64(Data, 4);
                    case KeyShellItemIdType.IntPtr:
                        // In a 32-bit process only the first four of the eight stored bytes are
                        // used.
                        if (IntPtr.Size == 4)
                            return new IntPtr(BitConverter.ToInt32(Data, 4));
                        return new IntPtr(BitConverter.ToInt64(Data, 4));
                    case KeyShellItemIdType.UInt64:
                        return BitConverter.ToUInt64(Data, 4);
                    case KeyShellItemIdType.String: {
                        // The UTF-8 byte count sits in the two bytes at offset 4 and the text
                        // starts at offset 6, so trailing padding is excluded. For "abc" the count
                        // is 3 and the text occupies bytes 6 to 8.
                        var length = BitConverter.ToUInt16(Data, 4);
                        return Encoding.UTF8.GetString(Data, 6, length);
                    }
                    case KeyShellItemIdType.Guid: {
                        var guid = new byte[16];
                        Array.Copy(Data, 4, guid, 0, guid.Length);
                        return new Guid(guid);
                    }
                }

                // Reached for Unspecified or for any type byte not listed above.
                throw new ShellBoostException("SHB0007: Unknown ShellItemId type " + (byte)Type + ".");
            }
        }

        /// <summary>
        /// Checks the same header rules as From but never throws. Unlike From, it accepts
        /// Unspecified as a valid type.
        /// </summary>
        public static bool IsValid(byte[] data) {
            if (data == null || data.Length < 4)
                return false;

            if (data[2] != _magicByte)
                return false;

            switch ((KeyShellItemIdType) data[3]) {
                case KeyShellItemIdType.Unspecified:
                case KeyShellItemIdType.SByte:
                case KeyShellItemIdType.Byte:
                case KeyShellItemIdType.Int16:
                case KeyShellItemIdType.UInt16:
                case KeyShellItemIdType.Int32:
                case KeyShellItemIdType.UInt32:
                case KeyShellItemIdType.Int64:
                case KeyShellItemIdType.IntPtr:
                case KeyShellItemIdType.UInt64:
                case KeyShellItemIdType.String:
                case KeyShellItemIdType.Guid:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// With throwOnError false, short data, a wrong magic byte, and an Unspecified or unknown
        /// type all return null instead of throwing.
        /// </summary>
        public static KeyShellItemId From(byte[] data, bool throwOnError = true)
        {
            if (data == null || data.Length < 4) {
                if (!throwOnError)
                    return null;
                throw new ShellBoostException("SHB0027: Invalid ShellItemId.");
            }

            if (data[2] != _magicByte) {
                if (!throwOnError)
                    return null;
                throw new ShellBoostException("SHB0005: Unknown ShellItemId.");
            }

            // Each type maps to its own subclass, whose constructor may add checks of its own; the
            // IntPtr subclass, for example, requires at least 10 bytes.
            var type = (KeyShellItemIdType)data[3];
            switch (type) {
                case KeyShellItemIdType.Guid:
                    return new GuidKeyShellItemId(data);
                case KeyShellItemIdType.Int16:
                    return new Int16KeyShellItemId(data);
                case KeyShellItemIdType.UInt16:
                    return new UInt16KeyShellItemId(data);
                case KeyShellItemIdType.Int32:
                    return new Int32KeyShellItemId(data);
                case KeyShellItemIdType.UInt32:
                    return new UInt32KeyShellItemId(data);
                case KeyShellItemIdType.Int64:
                    return new Int64KeyShellItemId(data);
                case KeyShellItemIdType.IntPtr:
                    return new IntPtrKeyShellItemId(data);
                case KeyShellItemIdType.UInt64:
                    return new UInt64KeyShellItemId(data);
                case KeyShellItemIdType.Byte:
                    return new ByteKeyShellItemId(data);
                case KeyShellItemIdType.SByte:
                    return new SByteKeyShellItemId(data);
                case KeyShellItemIdType.String:
                    return new StringKeyShellItemId(data);
                case KeyShellItemIdType.Unspecified:
                default:
                    if (!throwOnError)
                        return null;
                    throw new ShellBoostException("SHB0006: Unknown ShellItemId type " + (byte)type + ".");
            }
        }

        private static byte[] Build(string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // The length prefix records the UTF-8 byte count, not the character count.
            var utf8 = Encoding.UTF8.GetBytes(value);
            return Build(KeyShellItemIdType.String, utf8, utf8.Length);
        }

        /// <summary>
        /// A length of -1 means no prefix. Any value of zero or more makes room for a two-byte
        /// length ahead of the payload.
        /// </summary>
        protected static byte[] Build(KeyShellItemIdType type, byte[] payload, int length = -1)
        {
            // http://msdn.microsoft.com/en-us/library/windows/desktop/ee329480(v=vs.85).aspx

            if (payload == null)
                throw new ArgumentNullException(nameof(payload));

            // Worked example for "abc": 4 + 3 = 7, plus 2 for the prefix gives 9. 9 % 4 = 1, so 3
            // padding bytes bring the size to 12. A single Byte value gives 5, padded to 8. An
            // Int32 gives 8 with no padding.
            var size = 4 + payload.Length;
            if (length >= 0) {
                ++size;
                ++size; // more than 255 use two bytes for string length
            }

            var padding = size % 4;
            if (padding != 0) {
                size += 4 - padding;
            }

            var size16 = CheckedSize(size);
            var data = new byte[size16];

            // The first two bytes hold the full block size including padding, such as 12 for
            // "abc".
            Array.Copy(BitConverter.GetBytes((short) size16), 0, data, 0, 2);
            data[2] = _magicByte;
            data[3] = (byte)type;

            var p = 4;
            // Uses the same length >= 0 test as the size calculation, so the prefix is written
            // exactly when space for it was reserved.
            if (length >= 0) {
                Array.Copy(BitConverter.GetBytes((ushort) length), 0, data, p, 2);
                p += 2;
            }

            Array.Copy(payload, 0, data, p, payload.Length);

            // Fills the padding bytes after the payload with 0xCC. For "abc" that is indices 9, 10
            // and 11.
            if (padding > 0) {
                for (var i = 0; i < 4-padding; ++i) {
                    data[p + payload.Length + i] = 0xCC;
                }
            }
            return data;
        }
    }
}

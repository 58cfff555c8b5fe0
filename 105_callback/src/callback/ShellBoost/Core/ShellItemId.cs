using System.Runtime.CompilerServices;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Text;
using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents the base of a PIDL, the <see cref="ShellItemIdList"/>.
    /// </summary>
    public class ShellItemId : IEquatable<ShellItemId>
    {
        /// <summary>
        /// The magic values are written and read with BitConverter, so both sides use the machine's
        /// byte order. FromFileSystem always writes V2, while V1 ids are only ever read.
        /// </summary>
        private const int _fileSystemMagicV1 = unchecked((int)0xE1D2C3A4);
        private const int _fileSystemMagicV2 = unchecked((int)0xE1D2C3A5);
        private const int _fileSystemMagicSize = 4;
        private const int _fileSystemAttributesSize = 4;
        private const int _fileSystemNameBytesSize = 2;
        /// <summary>
        /// Gets a terminator ShellItemId (ShellItemId filled with two $00 bytes).
        /// </summary>
        public static readonly ShellItemId Terminator = new ShellItemId(new byte[2]);
        /// <summary>
        /// The size of the <see cref="Size"/> field
        /// </summary>
        public const int HeaderSize = 2; // sizeof(WORD)

        /// <summary>
        /// Both caches depend on Data staying the same after construction. The array is exposed
        /// directly, so it must not be changed once the id has been hashed or its payload read.
        /// </summary>
        private readonly Lazy<byte[]> _payload;
        private readonly Lazy<int> _hashCode;

        protected internal ShellItemId(byte[] data)
        {
            _hashCode = new Lazy<int>(ComputeHashCode);
            _payload = new Lazy<byte[]>(GetPayload);

            // A size of zero is accepted with any length of at least two bytes and makes the id a
            // terminator. Any other size must match the array length exactly; for example, bytes
            // 0x08,0x00 need an 8-byte array.
            if (data.Length < HeaderSize)
                throw new ArgumentException(null, "data");

            ushort size = ToUInt16(data);

            if (size != 0 && size != data.Length)
                throw new ArgumentException(null, "data");

            Data = data;
        }

        /// <summary>
        /// Converts 2 bytes to an <see cref="ushort"/>.
        /// </summary>
        /// <param name="bytes">The 2 bytes.</param>
        /// <returns>The <see cref="ushort"/> value corresponding to the 2 bytes.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ushort ToUInt16(byte[] bytes)
        {
            // The value is read as a little-endian WORD, as in a PIDL: bytes 0x14,0x00 give 20.
            return (ushort)(bytes[0] | bytes[1] << 8);
        }

        /// <summary>
        /// Gets the number of hex bytes of the ID.
        /// </summary>
        public ushort Size => ToUInt16(Data);

        /// <summary>
        /// Gets the data of the ID.
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        /// Gets whether this ShellItemId is the Terminator.
        /// </summary>
        public bool IsTerminator => Size == 0;

        /// <summary>
        /// Gets the raw payload (beginning at offset 2, without the 2 bytes representing the Size).
        /// </summary>
        public byte[] Payload => _payload.Value;

        protected virtual byte[] GetPayload()
        {
            // A two-byte terminator yields an empty payload here.
            byte[] buffer = new byte[Data.Length - ShellItemId.HeaderSize];
            Array.Copy(Data, ShellItemId.HeaderSize, buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Gets whether this ID is known by the shell and use specific IDs.
        /// </summary>
        public virtual bool IsKnown => KeyShellItemId.IsValid(Data) || IsValidFileSystem;

        public override bool Equals(object obj) => Equals(obj as ShellItemId);
        public override int GetHashCode() => _hashCode.Value;
        /// <summary>
        /// Every byte is hashed, header included, so ids built from equal bytes always hash alike.
        /// </summary>
        protected virtual int ComputeHashCode()
        {
            int hash = 17;

            byte[] data = Data;
            for (int i = 0, length = data.Length; i < length; i++)
            {
                hash = hash * 31 + data[i];
            }
            return hash;
        }

        public virtual bool Equals(ShellItemId other)
        {
            if (other == null)
                return false;

            // Comparing Size bytes covers the header too, because Size equals Data.Length for
            // non-terminators. Two terminators compare equal without reading any byte.
            ushort hexCount = Size;

            if (hexCount != other.Size)
                return false;

            byte[] otherData = other.Data;
            byte[] data = Data;

            for (int i = 0; i < hexCount; i++)
                if (data[i] != otherData[i])
                    return false;

            return true;
        }

        /// <summary>
        /// This reports whether one id's payload starts with the other's. When the sizes differ,
        /// the header bytes differ too, so the comparison starts after them.
        /// </summary>
        internal bool EqualsOrSameBeginning(ShellItemId other)
        {
            if (other == null)
                return false;

            if (Size == other.Size)
            {
                // Same size, so same
                for (int i = 0; i < Size; i++)
                    if (Data[i] != other.Data[i])
                        return false;
                return true;
            }
            else if (Size <= other.Size)
            {
                // Either this one shorter, or the same size, so compare up to this size
                for (int i = HeaderSize; i < Size; i++)
                    if (Data[i] != other.Data[i])
                        return false;
                return true;
            }
            else
            {
                // Or the other is shorter
                for (int i = HeaderSize; i < other.Size; i++)
                    if (Data[i] != other.Data[i])
                        return false;
                return true;
            }
        }

        public static bool operator ==(ShellItemId item1, ShellItemId item2)
        {
            if ((object)item1 == null)
                return (object)item2 == null;

            return item1.Equals(item2);
        }

        public static bool operator !=(ShellItemId item1, ShellItemId item2)
        {
            if ((object)item1 == null)
                return (object)item2 != null;

            return !item1.Equals(item2);
        }

        /// <summary>
        /// Gets a debug friendly version of this ShellItemId.
        /// </summary>
        public string DebugString
        {
            get
            {
                if (IsTerminator)
                    return "∅∅";

                var id = "(" + Size.ToHex() + ")" + Payload.ToHexa(Payload.Length);

                // Known ids take precedence over the file system name in the debug text.
                var knownId = KeyShellItemId.From(Data, false);
                if (knownId != null)
                {
                    id += " [" + knownId.Type.ToString() + ": " + knownId.Value + "]";
                }
                else if (TryGetFileSystemName(out string filesystem))
                {
                    id += " {" + filesystem + "}";
                }

                return id;
            }
        }

        public static IntPtr CopyToPointer(IEnumerable<ShellItemId> ids, out int size)
        {
            // The temporary list appends a terminator when ids do not end with one. The returned
            // memory comes from AllocCoTaskMem and belongs to the caller.
            return new ShellItemIdList(ids).CopyToPointer(out size);
        }

        private bool IsValidFileSystem
        {
            get
            {
                // Data.Length must exceed 8, so the 4-byte magic read at offset 2 stays in bounds
                // and a length field follows it.
                if (Data.Length <= 8) // HeaderSize + _fileSystemMagicV1, _fileSystemMagicV2 + min 2 bytes, otherwise, it's not valid
                    return false;

                int magic = BitConverter.ToInt32(Data, HeaderSize);
                return magic == _fileSystemMagicV1 || magic == _fileSystemMagicV2;
            }
        }

        /// <summary>
        /// Gets the file system name of this item, or null if this item is not a file system name
        /// </summary>
        /// <param name="name">Item file system name or null if this item is not a file system item</param>
        /// <returns>True if this item is a file system item, False otherwise</returns>
        public bool TryGetFileSystemName(out string name)
        {
            return TryGetFileSystemName(out name, out var attributes);
        }

        /// <summary>
        /// Gets the file system name of this item and its attributes, or null if this item is not a file system name
        /// </summary>
        /// <param name="name">Item file system name or null if this item is not a file system item</param>
        /// <param name="attributes">Reports file attributes</param>
        /// <returns>True if this item is a file system item, False otherwise</returns>
        public bool TryGetFileSystemName(out string name, out SFGAO attributes)
        {
            // The outputs are reset first, so every false return leaves name null and attributes
            // SFGAO_NONE.
            attributes = SFGAO.SFGAO_NONE;
            name = null;

            if (Data.Length <= 8) // HeaderSize + _fileSystemMagicV1, _fileSystemMagicV2 + min 2 bytes
                return false;

            int magic = BitConverter.ToInt32(Data, HeaderSize);

            // V1 layout is size(2) magic(4) nameLength(2) name. No attributes are stored, so a
            // fixed file set is reported and SFGAO_FOLDER never is.
            if (magic == _fileSystemMagicV1)
            {
                int nameSize = BitConverter.ToUInt16(Data, 6); // HeaderSize + MagixSizeV1
                // The declared name length is checked against the array, so a corrupt length
                // returns false instead of throwing.
                if (8 + nameSize > Data.Length)
                    return false;

                attributes = SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_STORAGE | SFGAO.SFGAO_HASPROPSHEET | SFGAO.SFGAO_FILESYSTEM | SFGAO.SFGAO_STREAM;
                name = Encoding.UTF8.GetString(Data, 8, nameSize); // HeaderSize + MagixSizeV1 + NameSize(2bytes)
            }
            else if (magic == _fileSystemMagicV2)
            {
                // V2 layout is size(2) magic(4) SFGAO(4) nameLength(2) name. Twelve bytes are
                // needed before the length can be read.
                if (Data.Length < 12) // HeaderSize + MagixSizeV1 + _fileSystemAttributesSize + NameSize(2bytes)
                    return false;

                int nameSize = BitConverter.ToUInt16(Data, 10); // HeaderSize + MagixSizeV1 + _fileSystemAttributesSize
                if (12 + nameSize > Data.Length)
                    return false;

                attributes = (SFGAO)BitConverter.ToInt32(Data, 6); // HeaderSize + MagixSizeV1
                name = Encoding.UTF8.GetString(Data, 12, nameSize); // HeaderSize + MagixSizeV1 + _fileSystemAttributesSize + NameSize(2bytes)
            }
            else
                return false;

            // Remove everything after the \0 used to padd the file system item
            int index = name.IndexOf('\0');
            // The name length excludes the 0xCC padding written by FromFileSystem, so only a NUL
            // inside the counted bytes cuts the name here.
            if (index >= 0)
            {
                name = name.Substring(0, index);
            }

            return true;
        }

        /// <summary>
        /// Every built id passes through this check, so an id longer than 65535 bytes raises
        /// SHB0004 instead of getting a truncated size field.
        /// </summary>
        protected static ushort CheckedSize(int size)
        {
            if (size > ushort.MaxValue)
                throw new ShellBoostException("SHB0004: ShellItemId size (" + size + ") over limit (" + ushort.MaxValue + ").");

            return (ushort)size;
        }

        /// <summary>
        /// Creates a <see cref="ShellItemId"/> from an existing <see cref="FileSystemInfo"/> file or folder.
        /// </summary>
        public static ShellItemId FromFileSystem(FileSystemInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            return FromFileSystem(info.Name, info.Attributes);
        }

        /// <summary>
        /// Creates a <see cref="ShellItemId"/> from a file or folder absolute name with specify attributes.
        /// </summary>
        public static ShellItemId FromFileSystem(string name, FileAttributes attributes)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // The name is stored as UTF-8 without a terminator. Its byte count, not its character
            // count, goes into the length field.
            byte[] nameBytes = Encoding.UTF8.GetBytes(name);
            int len = nameBytes.Length + HeaderSize + _fileSystemMagicSize + _fileSystemAttributesSize + _fileSystemNameBytesSize;
            
            // Padd to int
            int mod = len % 4;
            // The length is rounded up to a multiple of 4. For "a.txt" it is 5 + 2 + 4 + 4 + 2 =
            // 17, padded to 20 with three 0xCC bytes at offsets 17 to 19.
            if (mod != 0)
            {
                len += 4 - mod;
            }

            // Because the whole id is bounded here, nameBytes.Length also fits the 16-bit name
            // length written below.
            len = CheckedSize(len);
            byte[] data = new byte[len];

            byte[] lenBytes = BitConverter.GetBytes((ushort)len);

            data[0] = lenBytes[0]; // SHB0004 checked above ^
            data[1] = lenBytes[1];

            byte[] magix = BitConverter.GetBytes(_fileSystemMagicV2);
            data[2] = magix[0];
            data[3] = magix[1];
            data[4] = magix[2];
            data[5] = magix[3];

            SFGAO flags;

            // Folders get navigation flags and files get stream flags. SFGAO_FILESYSTEM is added
            // to both, and Hidden adds SFGAO_HIDDEN.
            if (attributes.HasFlag(FileAttributes.Directory))
            {
                flags = SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_HASPROPSHEET | SFGAO.SFGAO_FOLDER | SFGAO.SFGAO_HASSUBFOLDER | SFGAO.SFGAO_BROWSABLE | SFGAO.SFGAO_STORAGEANCESTOR;
                flags |= SFGAO.SFGAO_FILESYSANCESTOR; // |SFGAO.SFGAO_FS is not returned here, only from a file path parsing
            }
            else
            {
                flags = SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_STORAGE | SFGAO.SFGAO_HASPROPSHEET | SFGAO.SFGAO_STREAM;
            }
            flags |= SFGAO.SFGAO_FILESYSTEM;

            if (attributes.HasFlag(FileAttributes.Hidden))
            {
                flags |= SFGAO.SFGAO_HIDDEN; // seems a file system only attribute flag
            }

            byte[] flagsBytes = BitConverter.GetBytes((int)flags);
            data[6] = flagsBytes[0];
            data[7] = flagsBytes[1];
            data[8] = flagsBytes[2];
            data[9] = flagsBytes[3];

            byte[] nameSizeBytes = BitConverter.GetBytes((ushort)nameBytes.Length);
            data[10] = nameSizeBytes[0];
            data[11] = nameSizeBytes[1];

            Array.Copy(nameBytes, 0, data, 12, nameBytes.Length);
            if (mod > 0)
            {
                for (int i = 0; i < 4 - mod; i++)
                {
                    data[12 + nameBytes.Length + i] = 0xCC;
                }
            }

            return new ShellItemId(data);
        }

        public static ShellItemId FromPayload(byte[] payload)
        {
            return ShellItemId.FromPayload(payload, 0, payload != null ? payload.Length : 0);
        }

        public static ShellItemId FromPayload(byte[] payload, int offset)
        {
            // An offset equal to the array length is allowed; it leads to a zero count and so to
            // the Terminator.
            if (payload != null && offset > payload.Length)
                throw new ArgumentException(null, "offset");

            return ShellItemId.FromPayload(payload, offset, payload != null ? payload.Length - offset : 0);
        }

        public static ShellItemId FromPayload(byte[] payload, int offset, int count)
        {
            // A null or empty payload, or a zero count, gives the shared Terminator rather than a
            // new id.
            if (payload == null || payload.Length == 0 || count == 0)
                return ShellItemId.Terminator;

            // The same 4-byte rounding applies: a count of 5 gives 7, padded to 8 with one 0xCC
            // byte at offset 7.
            int len = count + ShellItemId.HeaderSize;
            int mod = len % 4;
            if (mod != 0)
            {
                len += 4 - mod;
            }

            len = CheckedSize(len);
            byte[] data = new byte[len];

            byte[] lenBytes = BitConverter.GetBytes((ushort)len);

            data[0] = lenBytes[0]; // cbProp
            data[1] = lenBytes[1];

            Array.Copy(payload, offset, data, ShellItemId.HeaderSize, count);
            if (mod > 0)
            {
                for (int i = 0; i < 4 - mod; i++)
                {
                    data[ShellItemId.HeaderSize + count + i] = 0xCC;
                }
            }

            return new ShellItemId(data);
        }

        public static ShellItemId FromData(byte[] data)
        {
            if (data == null)
                return ShellItemId.Terminator;

            // A two-byte array of zeros maps to the shared Terminator instance. Anything else goes
            // through constructor validation and may throw ArgumentException.
            if (data.Length == ShellItemId.HeaderSize && data[0] == 0x00 && data[1] == 0x00)
                return ShellItemId.Terminator;

            return new ShellItemId(data);
        }
    }
}

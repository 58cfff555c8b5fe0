/*
 * Wraps Windows file APIs from kernel32 and ntdll so that a file or directory can be described and
 * changed by path, by open handle, or by its 128-bit file id on a volume. An instance is a
 * snapshot built in one of two ways: from a handle, where the constructor reads the id, final
 * path, times and attributes and then closes the handle, or from a directory enumeration record.
 * Other details (standard and storage info, reparse tag, parent, mount point, symbolic link, USN)
 * are filled on first access by reopening FullName through thread-safe Lazy fields. Most static
 * helpers open a handle, make one query or change, and close the handle in a finally block. Their
 * throwOnError flag chooses between a Win32Exception and a null, false, zero or default result.
 * Id-based operations usually resolve the id to an entry with FromId, take its final path, and
 * delegate to the path-based method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Times, attributes, id, names and volume are fixed when an instance is built. Every other
    /// value is read from disk at most once per instance, on first use, and then cached.
    /// </summary>
    public sealed class FileSystemEntry
    {
        /// <summary>
        /// Both tags are compared with ReparsePointTag and with the first four bytes of raw reparse
        /// data in ParseLink to tell junctions from symbolic links.
        /// </summary>
        private const uint IO_REPARSE_TAG_MOUNT_POINT = 0xA0000003;
        private const uint IO_REPARSE_TAG_SYMLINK = 0xA000000C;

        /// <summary>
        /// OpenFileById needs an open handle on the volume as a hint. OpenById opens the volume
        /// path, makes this call, and closes the volume handle afterwards.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr OpenFileById(IntPtr hVolumeHint, ref FILE_ID_DESCRIPTOR lpFileId, int dwDesiredAccess, int dwShareMode, IntPtr lpSecurityAttributes, int dwFlagsAndAttributes);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateFile(string lpFileName, int dwDesiredAccess, int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetFileAttributes(string lpFileName);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetFinalPathNameByHandle(IntPtr hFile, StringBuilder lpszFilePath, int cchFilePath, FinalPathOptions dwFlags);

        /// <summary>
        /// The overloads differ only in the out structure marshaled for each information class, and
        /// callers always pass Marshal.SizeOf of that structure as dwBufferSize.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandleEx(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, out FILE_ATTRIBUTE_TAG_INFO info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandleEx(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, out FILE_ID_INFO info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandleEx(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, out FILE_STORAGE_INFO info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandleEx(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, out FILE_BASIC_INFO info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandleEx(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, out FILE_STANDARD_INFO info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandleEx(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, out FILE_ID_EXTD_DIR_INFO info, int dwBufferSize);

        /// <summary>
        /// Raw-pointer overload used by EnumerateChildren, where the buffer holds a chain of
        /// variable-length records that a fixed structure cannot describe.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandleEx(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, IntPtr info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool SetFileInformationByHandle(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, ref FILE_DISPOSITION_INFO info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool SetFileInformationByHandle(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, ref FILE_BASIC_INFO info, int dwBufferSize);

        /// <summary>
        /// Raw-pointer overload used by RenameByPath, whose rename record ends in a name of
        /// variable length built by hand in unmanaged memory.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool SetFileInformationByHandle(IntPtr hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, IntPtr info, int dwBufferSize);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool SetFileAttributes(string lpFileName, FileAttributes dwFileAttributes);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateDirectory(string lpPathName, IntPtr lpSecurityAttributes);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, int controlCode, IntPtr lpInBuffer, int nInBufferSize, IntPtr lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// The [In, Out] byte array overload copies the driver's output back into the managed
        /// array, which GetReparsePointData then trims to the byte count returned.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, int controlCode, IntPtr lpInBuffer, int nInBufferSize, [In, Out]byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("kernel32")]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Returns an NTSTATUS rather than a Win32 error, so GetNameInformation converts failures
        /// with RtlNtStatusToDosError before building a Win32Exception.
        /// </summary>
        [DllImport("ntdll")]
        private static extern int NtQueryObject(IntPtr Handle, int ObjectInformationClass, IntPtr ObjectInformation, int ObjectInformationLength, out int ReturnLength);

        [DllImport("ntdll")]
        private static extern int RtlNtStatusToDosError(int Status);

        /// <summary>
        /// The four placeholder compatibility calls are only reached through the two static
        /// properties, which catch any exception the call raises.
        /// </summary>
        [DllImport("ntdll")]
        private static extern byte RtlQueryProcessPlaceholderCompatibilityMode();

        [DllImport("ntdll")]
        private static extern byte RtlQueryThreadPlaceholderCompatibilityMode();

        [DllImport("ntdll")]
        private static extern int RtlSetProcessPlaceholderCompatibilityMode(byte mode);

        [DllImport("ntdll")]
        private static extern int RtlSetThreadPlaceholderCompatibilityMode(byte mode);

        /// <summary>
        /// CreateFile and OpenFileById return this value on failure. IsInvalidHandle also treats
        /// IntPtr.Zero as invalid, because several public helpers here return IntPtr.Zero instead.
        /// </summary>
        internal static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// ERROR_NO_MORE_FILES ends directory enumeration. OpenById turns ERROR_INVALID_PARAMETER
        /// into ERROR_PATH_NOT_FOUND, and ThrowObjectIdError gives it a dedicated message.
        /// </summary>
        private const int ERROR_NO_MORE_FILES = 18;
        private const int ERROR_PATH_NOT_FOUND = 3;
        private const int ERROR_INVALID_PARAMETER = 87;

        /// <summary>
        /// unchecked is needed because 0x80000000 is larger than int.MaxValue; the constant keeps
        /// the same bit pattern as a negative int.
        /// </summary>
        private const int GENERIC_READ = unchecked((int)0x80000000);
        private const int GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Requested directly when setting basic info by path. SetBasicInformationById casts it to
        /// FileAccess, and ToAccess passes it through unchanged because it matches none of Read,
        /// Write or ReadWrite.
        /// </summary>
        private const int FILE_WRITE_ATTRIBUTES = 0x00000100;
        private const int FILE_LIST_DIRECTORY = 0x00000001;

        /// <summary>
        /// DELETE access is what RenameByPath and DeleteByPath request, since both the rename
        /// record and the delete disposition need it on the handle.
        /// </summary>
        private const int DELETE = 0x00010000;

        private const int INVALID_FILE_ATTRIBUTES = -1;

        /// <summary>
        /// Needed to get a handle on a directory at all. The private CreateFile helper ORs it into
        /// every request, so helpers work on files and directories alike.
        /// </summary>
        private const int FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        /// <summary>
        /// Opens the reparse point itself instead of following it to its target, so its reparse
        /// data can be read.
        /// </summary>
        private const int FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;

        private const int OPEN_EXISTING = 3;

        private const int FSCTL_READ_FILE_USN_DATA = 0x000900eb;
        private const int FSCTL_GET_REPARSE_POINT = 0x000900a8;

        private const int ObjectNameInformation = 1;

        /// <summary>
        /// The expected status of the size probe in GetNameInformation. Any other status means the
        /// two-call pattern cannot go on.
        /// </summary>
        private const int STATUS_INFO_LENGTH_MISMATCH = unchecked((int)0xC0000004);

        /// <summary>
        /// These structures rely on sequential layout, which C# applies by default to structs.
        /// Field order and types must stay as they are, or the native call reads and writes the
        /// wrong bytes.
        /// </summary>
        private struct FILE_ATTRIBUTE_TAG_INFO
        {
            public FileAttributes FileAttributes;
            public uint ReparseTag;
        }

        private enum FILE_ID_TYPE
        {
            FileIdType,
            ObjectIdType,
            ExtendedFileIdType,
            MaximumFileIdType
        }

        /// <summary>
        /// Passed by ref to OpenFileById. dwSize must hold the marshaled size, and FileId is
        /// marshaled inline as exactly 16 bytes, so OpenById pads shorter ids with zeros.
        /// </summary>
        private struct FILE_ID_DESCRIPTOR
        {
            public int dwSize;
            public FILE_ID_TYPE Type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] FileId;
        }

        /// <summary>
        /// The 128-bit file id is carried in a Guid only as an opaque 16-byte value. FromId turns
        /// it back into bytes with Guid.ToByteArray, which gives the same byte order as the
        /// marshaled struct.
        /// </summary>
        private struct FILE_ID_INFO
        {
            public ulong VolumeSerialNumber;
            public Guid FileId;
        }

        private struct FILE_STORAGE_INFO
        {
            public uint LogicalBytesPerSector;
            public uint PhysicalBytesPerSectorForAtomicity;
            public uint PhysicalBytesPerSectorForPerformance;
            public uint FileSystemEffectivePhysicalBytesPerSectorForAtomicity;
            public FileSystemStorageInfoFlags Flags;
            public uint ByteOffsetForSectorAlignment;
            public uint ByteOffsetForPartitionAlignment;
        }

        /// <summary>
        /// Internal because FileSystemBasicInfo is built from it by ref. The four long fields are
        /// raw FILETIME values, and the Utc properties convert them both ways through the helpers
        /// at the end of the class.
        /// </summary>
        internal struct FILE_BASIC_INFO
        {
            public long CreationTime;
            public long LastAccessTime;
            public long LastWriteTime;
            public long ChangeTime;
            public FileAttributes FileAttributes;

            /// <summary>
            /// Reading gives a UTC DateTime. Writing DateTime.MinValue stores 0, and writing a
            /// value whose Kind is Unspecified throws an ArgumentException.
            /// </summary>
            public DateTime CreationTimeUtc
            {
                get { return FileTimeToUniversalDateTime(CreationTime); }
                set { CreationTime = DateTimeToFileTime(value); }
            }

            public DateTime LastAccessTimeUtc
            {
                get { return FileTimeToUniversalDateTime(LastAccessTime); }
                set { LastAccessTime = DateTimeToFileTime(value); }
            }

            public DateTime LastWriteTimeUtc
            {
                get { return FileTimeToUniversalDateTime(LastWriteTime); }
                set { LastWriteTime = DateTimeToFileTime(value); }
            }

            public DateTime ChangeTimeUtc
            {
                get { return FileTimeToUniversalDateTime(ChangeTime); }
                set { ChangeTime = DateTimeToFileTime(value); }
            }
        }

        /// <summary>
        /// Values are implicit and start at 0, so their order must match the Windows numbering
        /// exactly. Inserting or moving a member would send the wrong information class to every
        /// call.
        /// </summary>
        private enum FILE_INFO_BY_HANDLE_CLASS
        {
            FileBasicInfo,
            FileStandardInfo,
            FileNameInfo,
            FileRenameInfo,
            FileDispositionInfo,
            FileAllocationInfo,
            FileEndOfFileInfo,
            FileStreamInfo,
            FileCompressionInfo,
            FileAttributeTagInfo,
            FileIdBothDirectoryInfo,
            FileIdBothDirectoryRestartInfo,
            FileIoPriorityHintInfo,
            FileRemoteProtocolInfo,
            FileFullDirectoryInfo,
            FileFullDirectoryRestartInfo,
            FileStorageInfo,
            FileAlignmentInfo,
            FileIdInfo,
            FileIdExtdDirectoryInfo,
            FileIdExtdDirectoryRestartInfo,
            FileDispositionInfoEx,
            FileRenameInfoEx,
            FileCaseSensitiveInfo,
            FileNormalizedNameInfo,
            MaximumFileInfoByHandleClass
        }

        private struct FILE_STANDARD_INFO
        {
            public long AllocationSize;
            public long EndOfFile;
            public int NumberOfLinks;
            public bool DeletePending;
            public bool Directory;
        }

        /// <summary>
        /// FileName stands in for the first character of a name of variable length that follows the
        /// fixed part. NextEntryOffset links each record to the next one in the same buffer, and 0
        /// marks the last record.
        /// </summary>
        private struct FILE_ID_EXTD_DIR_INFO
        {
            public int NextEntryOffset;
            public uint FileIndex;
            public long CreationTime;
            public long LastAccessTime;
            public long LastWriteTime;
            public long ChangeTime;
            public long EndOfFile;
            public long AllocationSize;
            public FileAttributes FileAttributes;
            public int FileNameLength;
            public uint EaSize;
            public uint ReparsePointTag;
            public Guid FileId;
            public char FileName;
        }

        private struct FILE_DISPOSITION_INFO
        {
            public bool DeleteFile;
        }

        /// <summary>
        /// Only the header is marshaled through StructureToPtr. RenameByPath then writes the full
        /// name and a terminator over the FileName slot, at the offset of that field.
        /// </summary>
        private struct FILE_RENAME_INFO
        {
            public bool ReplaceIfExists;
            public IntPtr RootDirectory;
            public int FileNameLength;
            public char FileName;
        }

        /// <summary>
        /// The native form is a counted string: byte lengths followed by a pointer. With
        /// CharSet.Unicode the pointer is marshaled into a managed string when PtrToStructure runs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OBJECT_NAME_INFORMATION
        {
            public ushort Length;
            public ushort MaximumLength;
            public string Buffer;
        }

        /// <summary>
        /// Only the leading fields of the USN record are declared, because GetUsn reads nothing
        /// past Usn.
        /// </summary>
        private struct USN_RECORD_V2
        {
            public uint RecordLength;
            public ushort MajorVersion;
            public ushort MinorVersion;
            public ulong FileReferenceNumber;
            public ulong ParentFileReferenceNumber;
            public long Usn;
        }

        /// <summary>
        /// The nullable fields below hold values copied from an enumeration record. When they are
        /// null (entries built from a handle), the matching Lazy field queries the file instead.
        /// </summary>
        private readonly Lazy<FILE_STORAGE_INFO> _storage;
        private readonly Lazy<uint> _reparseTag;
        private readonly Lazy<FILE_STANDARD_INFO> _standard;
        private readonly long? _allocationSize;
        private readonly uint? _reparsePointTag;
        private readonly long? _end;

        /// <summary>
        /// Set only for entries produced by EnumerateChildren. Other entries find their parent
        /// lazily through _parentEntry.
        /// </summary>
        private readonly FileSystemEntry _parent;
        private readonly Lazy<FileSystemEntry> _parentEntry;
        private readonly Lazy<FileSystemMountPoint> _mountPoint;
        private readonly Lazy<FileSystemSymbolicLink> _symbolicLink;
        private readonly Lazy<long?> _usn;

        /// <summary>
        /// Each Lazy is created with isThreadSafe true, so a factory runs at most once even under
        /// concurrent access. The factories read FullName, which the chained constructors set
        /// before any value can be requested.
        /// </summary>
        private FileSystemEntry()
        {
            _storage = new Lazy<FILE_STORAGE_INFO>(GetStorageInfo, true);
            _standard = new Lazy<FILE_STANDARD_INFO>(GetStandardInfo, true);
            _reparseTag = new Lazy<uint>(GetReparsePointTag, true);
            _parentEntry = new Lazy<FileSystemEntry>(GetParent, true);

            _mountPoint = new Lazy<FileSystemMountPoint>(GetMountPoint, true);
            _symbolicLink = new Lazy<FileSystemSymbolicLink>(GetSymbolicLink, true);
            // throwOnError is false here, so a volume without USN data gives null, which the Usn
            // property turns into 0.
            _usn = new Lazy<long?>(() => GetUsn(this.FullName, false), true);
        }

        /// <summary>
        /// Used only by EnumerateChildren. The record is passed by ref to avoid copying the large
        /// struct, and every field this constructor needs is copied out, so the enumeration buffer
        /// can be reused afterwards. FullName is built by joining the parent's FullName and the
        /// name, e.g. C:\data plus a.txt gives C:\data\a.txt.
        /// </summary>
        private FileSystemEntry(FileSystemEntry parent, ref FILE_ID_EXTD_DIR_INFO info, string name, ulong volumeSerialNumber, FileSystemVolume volume)
            : this()
        {
            _parent = parent;

            Name = name;
            FullName = Path.Combine(parent.FullName, name);

            VolumeSerialNumber = volumeSerialNumber;
            Volume = volume;

            _allocationSize = info.AllocationSize;
            _end = info.EndOfFile;

            Attributes = info.FileAttributes;
            Id = info.FileId;

            ChangeTimeUtc = FileTimeToUniversalDateTime(info.ChangeTime);
            CreationTimeUtc = FileTimeToUniversalDateTime(info.CreationTime);
            LastAccessTimeUtc = FileTimeToUniversalDateTime(info.LastAccessTime);
            LastWriteTimeUtc = FileTimeToUniversalDateTime(info.LastWriteTime);

            _reparsePointTag = info.ReparsePointTag;
        }

        /// <summary>
        /// Takes ownership of the handle and closes it in the finally block, whether construction
        /// succeeds or throws. A failed id query throws through ThrowObjectIdError, and a failed
        /// final-path query throws because throwOnError defaults to true.
        /// </summary>
        private FileSystemEntry(IntPtr handle)
            : this()
        {
            try
            {
                FILE_ID_INFO info;
                if (!GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileIdInfo, out info, Marshal.SizeOf<FILE_ID_INFO>()))
                    ThrowObjectIdError(Marshal.GetLastWin32Error());

                VolumeSerialNumber = info.VolumeSerialNumber;
                Id = info.FileId;

                // The 64-bit serial is cast to int before comparison. In an unchecked context this
                // keeps the low 32 bits, so 0x000000001234ABCD compares equal to 0x1234ABCD.
                // Volume is null when no volume matches.
                Volume = FileSystemVolume.EnumerateAll().FirstOrDefault(v => v.SerialNumber == (int)VolumeSerialNumber);

                var fullPath = GetFinalPath(handle);

                // Path.GetFileName ignores the \\?\ prefix, so \\?\C:\dir\file.txt gives the name
                // file.txt, while FullName below becomes C:\dir\file.txt.
                Name = Path.GetFileName(fullPath);

                if (fullPath.StartsWith(@"\\?\"))
                {
                    FullName = fullPath.Substring(@"\\?\".Length);
                }
                else
                {
                    FullName = fullPath;
                }

                FILE_BASIC_INFO basic;
                // If this query fails, nothing is thrown: the times keep their default values and
                // Attributes stays 0, so IsDirectory reports false.
                if (GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileBasicInfo, out basic, Marshal.SizeOf<FILE_BASIC_INFO>()))
                {
                    ChangeTimeUtc = basic.ChangeTimeUtc;
                    CreationTimeUtc = basic.CreationTimeUtc;
                    LastAccessTimeUtc = basic.LastAccessTimeUtc;
                    LastWriteTimeUtc = basic.LastWriteTimeUtc;

                    Attributes = basic.FileAttributes;
                }
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Reading gives PHCM_APPLICATION_DEFAULT when the ntdll call throws. Writing ignores both
        /// exceptions and the returned status, so a caller cannot tell whether the change took
        /// effect.
        /// </summary>
        public static PHCM ThreadPlaceholderCompatibilityMode
        {
            get
            {
                try
                {
                    return (PHCM)RtlQueryThreadPlaceholderCompatibilityMode();
                }
                catch { return PHCM.PHCM_APPLICATION_DEFAULT; }
            }
            set
            {
                try
                {
                    RtlSetThreadPlaceholderCompatibilityMode((byte)value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Same handling as the thread-level property, applied to the process-wide setting.
        /// </summary>
        public static PHCM ProcessPlaceholderCompatibilityMode
        {
            get
            {
                try
                {
                    return (PHCM)RtlQueryProcessPlaceholderCompatibilityMode();
                }
                catch { return PHCM.PHCM_APPLICATION_DEFAULT; }
            }
            set
            {
                try
                {
                    RtlSetProcessPlaceholderCompatibilityMode((byte)value);
                }
                catch { }
            }
        }

        public string Name { get; }
        public string FullName { get; }
        /// <summary>
        /// An enumerated entry returns the entry it was enumerated from. Any other entry reopens
        /// the directory part of FullName once, which gives null for a root such as C:\ or when the
        /// open fails.
        /// </summary>
        public FileSystemEntry Parent { get { return _parent ?? _parentEntry.Value; } }

        public FileSystemMountPoint MountPoint { get { return _mountPoint.Value; } }

        public FileSystemSymbolicLink SymbolicLink { get { return _symbolicLink.Value; } }

        /// <summary>
        /// Comes from the enumeration record when there is one. Otherwise FileStandardInfo is
        /// queried, and a failed query leaves it 0.
        /// </summary>
        public long AllocationSize { get { return _allocationSize ?? _standard.Value.AllocationSize; } }

        public int NumberOfLinks { get { return _standard.Value.NumberOfLinks; } }

        /// <summary>
        /// The conditional operator binds more loosely than ??, so this reads IsDirectory ? 0 :
        /// (_end ?? EndOfFile). A directory always reports 0, and a file uses the enumeration
        /// record's end of file before querying the file.
        /// </summary>
        public long Size { get { return IsDirectory ? 0L : _end ?? _standard.Value.EndOfFile; } }

        public bool IsDirectory { get { return Attributes.HasFlag(FileAttributes.Directory); } }

        public FileAttributes Attributes { get; }

        public DateTime ChangeTimeUtc { get; }
        public DateTime LastAccessTimeUtc { get; }
        public DateTime LastWriteTimeUtc { get; }
        public DateTime CreationTimeUtc { get; }

        public Guid Id { get; }

        /// <summary>
        /// When the tag does not match, MountPoint is evaluated. That opens the path and reads its
        /// reparse data, so this property can cost a file open for entries that are not reparse
        /// points.
        /// </summary>
        public bool IsMountPoint { get { return ReparsePointTag == IO_REPARSE_TAG_MOUNT_POINT || MountPoint != null; } }
        public bool IsSymbolicLink { get { return ReparsePointTag == IO_REPARSE_TAG_SYMLINK || SymbolicLink != null; } }

        /// <summary>
        /// Taken from the enumeration record when there is one. Otherwise FileAttributeTagInfo is
        /// queried once, and the result is 0 when the query fails.
        /// </summary>
        public uint ReparsePointTag { get { return _reparsePointTag ?? _reparseTag.Value; } }

        /// <summary>
        /// 0 stands for "no USN available" as well as for a real USN of 0.
        /// </summary>
        public long Usn { get { return _usn.Value ?? 0L; } }

        public ulong VolumeSerialNumber { get; }
        public FileSystemVolume Volume { get; }

        /// <summary>
        /// All storage properties share one lazy FileStorageInfo query. If it fails, every one of
        /// them reads 0 and StorageFlags is empty.
        /// </summary>
        public uint ByteOffsetForPartitionAlignment { get { return _storage.Value.ByteOffsetForPartitionAlignment; } }
        public uint ByteOffsetForSectorAlignment { get { return _storage.Value.ByteOffsetForSectorAlignment; } }
        public uint FileSystemEffectivePhysicalBytesPerSectorForAtomicity { get { return _storage.Value.FileSystemEffectivePhysicalBytesPerSectorForAtomicity; } }
        public uint LogicalBytesPerSector { get { return _storage.Value.LogicalBytesPerSector; } }
        public uint PhysicalBytesPerSectorForAtomicity { get { return _storage.Value.PhysicalBytesPerSectorForAtomicity; } }
        public uint PhysicalBytesPerSectorForPerformance { get { return _storage.Value.PhysicalBytesPerSectorForPerformance; } }
        public FileSystemStorageInfoFlags StorageFlags { get { return _storage.Value.Flags; } }

        public override string ToString() { return Name; }

        /// <summary>
        /// Reopens FullName with access 0 and FileShare.None. With throwOnError false, a failed
        /// open gives null because RunByPath returns default(string).
        /// </summary>
        public string GetFinalPath(FinalPathOptions options = FinalPathOptions.VOLUME_NAME_DOS, bool throwOnError = true)
        {
            return RunByPath(FullName, h => GetFinalPath(h, options, throwOnError), FileMode.Open, 0, FileShare.None, throwOnError);
        }

        /// <summary>
        /// Uses GetFileInformationByHandleEx with FileIdExtdDirectoryInfo flag.
        /// </summary>
        public IEnumerable<FileSystemEntry> EnumerateChildren(int bufferSize = 4096, bool throwOnError = true)
        {
            // An iterator: nothing is opened until the first MoveNext. The buffer and directory
            // handle stay allocated while the caller walks the results, and disposing the
            // enumerator early runs both finally blocks. A non-directory yields nothing.
            if (!IsDirectory)
                yield break;

            // The buffer is never smaller than 1024 bytes; a bufferSize of 512 gives 1024, and
            // 65536 is kept as is.
            var size = Math.Max(1024, bufferSize);

            var ptr = Marshal.AllocHGlobal(size);

            try
            {
                // When throwOnError is false, an open failure makes the sequence end empty instead
                // of throwing.
                IntPtr handle = CreateFile(throwOnError, FullName, FILE_LIST_DIRECTORY, 0, OPEN_EXISTING, OPEN_EXISTING);

                if (IsInvalidHandle(handle))
                    yield break;

                try
                {
                    while (true)
                    {
                        // Each successful call fills the buffer with as many records as fit and
                        // continues from where the previous call stopped. The outer loop repeats
                        // until Windows reports ERROR_NO_MORE_FILES.
                        if (!GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileIdExtdDirectoryInfo, ptr, size))
                        {
                            var gle = Marshal.GetLastWin32Error();
                            if (gle == ERROR_NO_MORE_FILES)
                                break;
                            // With throwOnError false, any other error silently ends the sequence
                            // after the entries already yielded.
                            if (!throwOnError)
                                break;

                            ThrowObjectIdError(gle);
                            break;
                        }

                        var current = ptr;

                        // Byte offset of the name inside each record, which is the same for every
                        // record. It points just past the fixed fields.
                        var offset = (int)Marshal.OffsetOf<FILE_ID_EXTD_DIR_INFO>("FileName");

                        while (true)
                        {
                            var info = Marshal.PtrToStructure<FILE_ID_EXTD_DIR_INFO>(current);

                            if (info.FileNameLength > 0)
                            {
                                // FileNameLength counts bytes and the name has no terminator, so
                                // it is read as FileNameLength / 2 characters; 16 bytes gives an
                                // 8-character name.
                                var name = Marshal.PtrToStringUni((IntPtr)((long)current + offset), info.FileNameLength / 2);

                                // Skipping the self and parent entries keeps EnumerateAllChildren
                                // from recursing into the same directory or back up the tree.
                                if (name != "." && name != "..")
                                    yield return new FileSystemEntry(this, ref info, name, VolumeSerialNumber, Volume);
                            }

                            // 0 means this was the last record in the buffer. The inner loop ends
                            // and the outer loop asks for the next batch.
                            if (info.NextEntryOffset == 0)
                                break;

                            current = (IntPtr)(current.ToInt64() + info.NextEntryOffset);
                        }
                    }
                }
                finally
                {
                    CloseHandle(handle);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public IEnumerable<FileSystemEntry> EnumerateAllChildren(FileSystemEntryEnumerationOptions options = FileSystemEntryEnumerationOptions.None, int bufferSize = 4096, bool throwOnError = true)
        {
            // A non-directory yields nothing. The options are passed unchanged into every
            // recursive call.
            if (!IsDirectory)
                yield break;

            // Each directory's own children come first, then each subdirectory is expanded in turn
            // through the same method. For root children A and B, where A holds A1 and A1 holds x,
            // the order is A, B, A1, x, then B's children.
            if (options.HasFlag(FileSystemEntryEnumerationOptions.BreadthFirst))
            {
                // Subdirectories are held in this list until the current level is finished, so
                // memory grows with the number of subdirectories at each level, while only one
                // directory handle is open at a time.
                var dirs = new List<FileSystemEntry>();
                foreach (var child in EnumerateChildren(bufferSize, throwOnError))
                {
                    yield return child;
                    if (child.IsDirectory)
                    {
                        dirs.Add(child);
                    }
                }
                foreach (var dir in dirs)
                {
                    foreach (var child in dir.EnumerateAllChildren(options, bufferSize, throwOnError))
                    {
                        yield return child;
                    }
                }
            }
            else
            {
                // Depth-first: each child directory is expanded right after it is yielded. The
                // parent's enumerator stays suspended meanwhile, so one handle and buffer stay
                // open for each level of depth.
                foreach (var child in EnumerateChildren(bufferSize, throwOnError))
                {
                    yield return child;
                    if (child.IsDirectory)
                    {
                        foreach (var gchild in child.EnumerateAllChildren(options, bufferSize, throwOnError))
                        {
                            yield return gchild;
                        }
                    }
                }
            }
        }

        public static bool IsPathPinned(string fullPath)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            // A missing or inaccessible path gives attributes 0, so the result is false instead of
            // an error. Only a null path throws.
            var attributes = (int)GetAttributesByPath(fullPath);

            // True when bit 0x00080000 is set in the path's attributes.
            return (attributes & 0x00080000) == 0x00080000;
        }

        public static bool IsPathUnpinned(string fullPath)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var attributes = (int)GetAttributesByPath(fullPath);

            // True when bit 0x00100000 is set, with the same missing-path behavior as
            // IsPathPinned.
            return (attributes & 0x00100000) == 0x00100000;
        }

        /// <summary>
        /// Parameter order here is access, flags, share mode, disposition, unlike the Win32 order,
        /// so positional arguments must follow this signature. Access and share default to 0, and
        /// backup semantics is always added. It throws only when throwOnError is true; otherwise it
        /// returns the failing handle for the caller to test.
        /// </summary>
        private static IntPtr CreateFile(bool throwOnError, string fullPath, int access = 0, int flags = 0, int shareMode = 0, int creationDisposition = OPEN_EXISTING)
        {
            flags |= FILE_FLAG_BACKUP_SEMANTICS;

            var handle = CreateFile(fullPath, access, shareMode, IntPtr.Zero, creationDisposition, flags, IntPtr.Zero);

            if (IsInvalidHandle(handle) && throwOnError)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            return handle;
        }

        /// <summary>
        /// Opens the path with no access rights, only to read the object name through the handle
        /// overload, and closes the handle afterwards.
        /// </summary>
        public static string GetNameInformation(string fullPath, bool throwOnError = true)
        {
            var handle = CreateFile(throwOnError, fullPath, 0, 0, 0, OPEN_EXISTING);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            try
            {
                return GetNameInformation(handle, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Uses the two-call pattern: a zero-length probe reports the size needed, then a second
        /// call fills a buffer of that size. A probe that returns 0 yields null because there is
        /// nothing to size.
        /// </summary>
        public static string GetNameInformation(IntPtr handle, bool throwOnError = true)
        {
            int length;

            var r = NtQueryObject(handle, ObjectNameInformation, IntPtr.Zero, 0, out length);

            if (r != STATUS_INFO_LENGTH_MISMATCH)
            {
                if (r == 0 || !throwOnError)
                    return null;
                throw new Win32Exception(RtlNtStatusToDosError(r));
            }

            var buffer = Marshal.AllocHGlobal(length);

            try
            {
                r = NtQueryObject(handle, ObjectNameInformation, buffer, length, out length);
                if (r != 0)
                {
                    if (throwOnError)
                        throw new Win32Exception(RtlNtStatusToDosError(r));
                    return null;
                }

                // The counted string's pointer refers to memory inside buffer. PtrToStructure
                // copies it into a managed string here, before the finally block frees the buffer.
                return Marshal.PtrToStructure<OBJECT_NAME_INFORMATION>(buffer).Buffer;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Reads FILE_BASIC_INFO through a handle opened with no access rights and wraps it in
        /// FileSystemBasicInfo. The result is null on failure when throwOnError is false.
        /// </summary>
        public static FileSystemBasicInfo GetBasicInformation(string fullPath, bool throwOnError = true)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var handle = CreateFile(throwOnError, fullPath, 0, 0, 0, OPEN_EXISTING);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            try
            {
                FILE_BASIC_INFO info;
                if (!GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileBasicInfo, out info, Marshal.SizeOf<FILE_BASIC_INFO>()))
                {
                    if (throwOnError)
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    return null;
                }

                return new FileSystemBasicInfo(ref info);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Always throws. ERROR_INVALID_PARAMETER, which the id queries return when the file system
        /// cannot supply the id, becomes a ShellBoostException with code SHB0054; any other code
        /// becomes a Win32Exception.
        /// </summary>
        private static void ThrowObjectIdError(int gle)
        {
            if (gle == ERROR_INVALID_PARAMETER)
                throw new ShellBoostException("SHB0054: This file system entry doesn't support NTFS object ID.");

            throw new Win32Exception(gle);
        }

        /// <summary>
        /// Turns the serial number from GetIdWithVolumeSerialNumber into a volume's Guid string by
        /// scanning every volume, comparing serials after an int cast. The string is what FromId
        /// and OpenById open as the volume. With throwOnError true and no matching volume, an
        /// InvalidOperationException is thrown.
        /// </summary>
        public static Tuple<string, Guid> GetIdWithVolumeGuid(string fullPath, bool throwOnError = true)
        {
            var info = GetIdWithVolumeSerialNumber(fullPath, throwOnError);
            if (info == null)
                return null;

            var volume = FileSystemVolume.EnumerateAll().FirstOrDefault(v => v.SerialNumber == (int)info.Item1);
            if (volume != null)
                return new Tuple<string, Guid>(volume.Guid, info.Item2);

            if (throwOnError)
                throw new InvalidOperationException();

            return null;
        }

        /// <summary>
        /// Returns the volume serial number and file id together, read through one handle opened
        /// with no access rights.
        /// </summary>
        public static Tuple<ulong, Guid> GetIdWithVolumeSerialNumber(string fullPath, bool throwOnError = true)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var handle = CreateFile(throwOnError, fullPath);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            try
            {
                FILE_ID_INFO id;
                if (!GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileIdInfo, out id, Marshal.SizeOf<FILE_ID_INFO>()))
                {
                    if (throwOnError)
                        ThrowObjectIdError(Marshal.GetLastWin32Error());

                    return null;
                }

                return new Tuple<ulong, Guid>(id.VolumeSerialNumber, id.FileId);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// The driver writes a USN record into a 4096-byte unmanaged buffer, and only its Usn field
        /// is read. On failure the result is null when throwOnError is false.
        /// </summary>
        public static long? GetUsn(string fullPath, bool throwOnError = true)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var handle = CreateFile(throwOnError, fullPath);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return default(long?);
            }

            try
            {
                var buf = Marshal.AllocHGlobal(4096);
                try
                {
                    int cb;
                    if (DeviceIoControl(handle, FSCTL_READ_FILE_USN_DATA, IntPtr.Zero, 0, buf, 4096, out cb, IntPtr.Zero))
                        return Marshal.PtrToStructure<USN_RECORD_V2>(buf).Usn;

                    if (throwOnError)
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                finally
                {
                    Marshal.FreeHGlobal(buf);
                }
            }
            finally
            {
                CloseHandle(handle);
            }

            return default(long?);
        }

        /// <summary>
        /// Opening with FILE_FLAG_OPEN_REPARSE_POINT reads the junction's own data instead of
        /// resolving it. The result is null when the entry is a symbolic link or not a reparse
        /// point and throwOnError is false.
        /// </summary>
        public static FileSystemMountPoint GetMountPoint(string fullPath, bool throwOnError = true)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var handle = CreateFile(throwOnError, fullPath, 0, FILE_FLAG_OPEN_REPARSE_POINT);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            try
            {
                return GetMountPoint(handle, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Same as the mount-point lookup by path, but keeps only a symbolic-link result.
        /// </summary>
        public static FileSystemSymbolicLink GetSymbolicLink(string fullPath, bool throwOnError = true)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var handle = CreateFile(throwOnError, fullPath, 0, FILE_FLAG_OPEN_REPARSE_POINT);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            try
            {
                return GetSymbolicLink(handle, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Data shorter than the four-byte tag is treated as absent. When ParseLink returns a
        /// symbolic link, the as cast turns it into null.
        /// </summary>
        public static FileSystemMountPoint GetMountPoint(IntPtr handle, bool throwOnError = true)
        {
            var bytes = GetReparsePointData(handle, throwOnError);

            if (bytes == null || bytes.Length < 4)
                return null;

            return ParseLink(bytes) as FileSystemMountPoint;
        }

        public static FileSystemSymbolicLink GetSymbolicLink(IntPtr handle, bool throwOnError = true)
        {
            var bytes = GetReparsePointData(handle, throwOnError);

            if (bytes == null || bytes.Length < 4)
                return null;

            return ParseLink(bytes) as FileSystemSymbolicLink;
        }

        /// <summary>
        /// Reads the standard reparse data layout. The path buffer starts at byte 16 for a mount
        /// point and at byte 20 for a symbolic link, after its four flag bytes, and both name
        /// offsets are counted from that start. For a mount point with substitute offset 0 and
        /// length 24, bytes 16 to 39 are decoded as 12 UTF-16 characters. Any other tag gives null.
        /// </summary>
        private static object ParseLink(byte[] bytes)
        {
            int i = 0;
            int tag = BitConverter.ToInt32(bytes, i); // 0..3

            var isMountPoint = ((uint)tag == IO_REPARSE_TAG_MOUNT_POINT);
            var isSymbolicLink = ((uint)tag == IO_REPARSE_TAG_SYMLINK);

            if (!isMountPoint && !isSymbolicLink)
                return null;

            i += 8; // 4..7 short ReparseDataLength, short Reserved

            short substNameOffset = BitConverter.ToInt16(bytes, i); // 8..9
            i += 2;

            short substNameLength = BitConverter.ToInt16(bytes, i); // 10..11
            i += 2;

            short printNameOffset = BitConverter.ToInt16(bytes, i); // 12..13
            i += 2;

            short printNameLength = BitConverter.ToInt16(bytes, i); // 14..15
            i += 2;

            var flags = SYMLINK_FLAGS.SYMLINK_FLAG_NONE; // 16..19

            if (isSymbolicLink)
            {
                flags = (SYMLINK_FLAGS)BitConverter.ToInt32(bytes, i);
                i += 4;
            }

            // The substitute name becomes the target and the print name the second constructor
            // argument. Each is null when its length is 0, and lengths are in bytes, so 14 bytes
            // give 7 characters.
            var target = substNameLength > 0 ? Encoding.Unicode.GetString(bytes, i + substNameOffset, substNameLength) : null;
            var cache = printNameLength > 0 ? Encoding.Unicode.GetString(bytes, i + printNameOffset, printNameLength) : null;

            if (isMountPoint)
                return new FileSystemMountPoint(target, cache);

            return new FileSystemSymbolicLink(target, cache, flags);
        }

        /// <summary>
        /// Path overload of the raw reparse data read. The handle is opened on the reparse point
        /// itself and closed before returning.
        /// </summary>
        public static byte[] GetReparsePointData(string fullPath, bool throwOnError = true)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var handle = CreateFile(throwOnError, fullPath, 0, FILE_FLAG_OPEN_REPARSE_POINT);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            try
            {
                return GetReparsePointData(handle, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// 16 KB is the largest reparse data buffer Windows allows, so one call always fits. The
        /// result is copied into an array of exactly the returned length. A file that is not a
        /// reparse point makes DeviceIoControl fail, which throws or gives null.
        /// </summary>
        public static byte[] GetReparsePointData(IntPtr handle, bool throwOnError = true)
        {
            const int maxSize = 16 * 1024;
            var buffer = new byte[maxSize];
            int br;

            if (DeviceIoControl(handle, FSCTL_GET_REPARSE_POINT, IntPtr.Zero, 0, buffer, maxSize, out br, IntPtr.Zero))
            {
                var target = new byte[br];
                Array.Copy(buffer, target, br);
                return target;
            }

            if (throwOnError)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return null;
        }

        /// <summary>
        /// With throwOnError true a failed open has already thrown inside CreateFile, so the null
        /// return here applies only when throwOnError is false.
        /// </summary>
        public static string GetFullPath(string path, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            var handle = CreateFile(throwOnError, path);

            if (IsInvalidHandle(handle))
                return null;

            try
            {
                return GetFullPath(handle, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Removes the \\?\ prefix that GetFinalPathNameByHandle adds, so \\?\C:\a\b becomes
        /// C:\a\b. Paths without the prefix are returned unchanged.
        /// </summary>
        public static string GetFullPath(IntPtr handle, bool throwOnError = true)
        {
            var path = GetFinalPath(handle, FinalPathOptions.VOLUME_NAME_DOS, throwOnError);

            if (path == null)
                return null;

            if (path.StartsWith(@"\\?\"))
                return path.Substring(@"\\?\".Length);

            return path;
        }

        public static string GetFinalPath(string path, FinalPathOptions options = FinalPathOptions.VOLUME_NAME_DOS, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            var handle = CreateFile(throwOnError, path);

            if (IsInvalidHandle(handle))
                return null;

            try
            {
                return GetFinalPath(handle, options, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// The first call, with no buffer, returns the length needed including the terminator. The
        /// second fills a buffer of that capacity. For \\?\C:\a (8 characters) the first call
        /// returns 9 and the second returns 8.
        /// </summary>
        public static string GetFinalPath(IntPtr handle, FinalPathOptions options = FinalPathOptions.VOLUME_NAME_DOS, bool throwOnError = true)
        {
            var requiredLength = GetFinalPathNameByHandle(handle, null, 0, options);

            if (requiredLength == 0)
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            var buffer = new StringBuilder(requiredLength);

            if (GetFinalPathNameByHandle(handle, buffer, buffer.Capacity, options) == 0)
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return null;
            }

            return buffer.ToString();
        }

        /// <summary>
        /// A missing path gives attributes 0, so the result is false. A null path throws an
        /// ArgumentNullException from GetAttributesByPath.
        /// </summary>
        public static bool DirectoryExistsByPath(string path)
        {
            return GetAttributesByPath(path).HasFlag(FileAttributes.Directory);
        }

        /// <summary>
        /// Faster than using Directory.Exists or File.Exists.
        /// </summary>
        public static bool FileExistsByPath(string path)
        {
            // -1 means the path could not be queried, whether it is missing or inaccessible.
            // Directories also give false because only non-directory entries count as files.
            var attributes = GetFileAttributes(path);

            if (attributes == INVALID_FILE_ATTRIBUTES)
                return false;

            var fileAttributes = (FileAttributes)attributes;

            return !fileAttributes.HasFlag(FileAttributes.Directory);
        }

        public static bool ExistsByPath(string path)
        {
            // True for both files and directories; unlike GetAttributesByPath, null is not checked
            // first.
            return !(GetFileAttributes(path) == INVALID_FILE_ATTRIBUTES);
        }

        public static bool ExistsById(string volumeGuid, Guid id)
        {
            // throwOnError is false, so a missing id gives IntPtr.Zero and the result is false.
            var handle = OpenById(volumeGuid, id, 0, FileShare.None, false);
            var result = handle != IntPtr.Zero;
            CloseHandle(handle);
            return result;
        }

        public static FileAttributes GetAttributesById(string volumeGuid, Guid id)
        {
            var tag = default(FILE_ATTRIBUTE_TAG_INFO);
            // Returns 0 when the id cannot be opened or its attributes cannot be queried, so
            // callers cannot tell a failure from an empty attribute set.
            var handle = OpenById(volumeGuid, id, 0, FileShare.None, false);
            if (IsInvalidHandle(handle))
                return 0;
            var r = GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileAttributeTagInfo, out tag, Marshal.SizeOf<FILE_ATTRIBUTE_TAG_INFO>());
            CloseHandle(handle);
            return r ? tag.FileAttributes : 0;
        }

        public static FileAttributes GetAttributesByPath(string path)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            // -1 from GetFileAttributes becomes 0, making every HasFlag test on a missing path
            // false.
            var attributes = GetFileAttributes(path);

            if (attributes == INVALID_FILE_ATTRIBUTES)
                return 0;

            return (FileAttributes)attributes;
        }

        /// <summary>
        /// On success the handle belongs to the new entry, whose constructor closes it, so the
        /// caller must not use or close it again. A zero or -1 handle gives an ArgumentException or
        /// null, depending on throwOnError.
        /// </summary>
        public static FileSystemEntry FromHandle(IntPtr handle, bool throwOnError = true)
        {
            if (handle == IntPtr.Zero || handle == INVALID_HANDLE_VALUE)
            {
                if (throwOnError)
                    throw new ArgumentException(null, nameof(handle));
                return null;
            }
            try
            {
                return new FileSystemEntry(handle);
            }
            catch
            {
                if (throwOnError)
                    throw;
                return null;
            }
        }

        public static FileSystemEntry FromPath(string path, bool throwOnError = true)
        {
            // Opens with no access rights and hands the handle to the constructor, which closes
            // it. With throwOnError false, a failed open gives null.
            var handle = CreateFile(throwOnError, path);

            if (IsInvalidHandle(handle))
                return null;

            return new FileSystemEntry(handle);
        }

        /// <summary>
        /// Maps the three standard FileAccess values to GENERIC_READ, GENERIC_WRITE or both. Any
        /// other value passes through as a raw access mask, so (FileAccess)0x100 requests 0x100 and
        /// (FileAccess)0 requests no data access.
        /// </summary>
        private static int ToAccess(FileAccess access)
        {
            if (access == FileAccess.Read)
                return GENERIC_READ;
            if (access == FileAccess.Write)
                return GENERIC_WRITE;
            if (access == FileAccess.ReadWrite)
                return GENERIC_READ | GENERIC_WRITE;
            return (int)access;
        }

        /// <summary>
        /// The handle returned belongs to the caller, who should release it with Close. The numbers
        /// of FileMode.CreateNew through FileMode.Truncate equal the Win32 creation dispositions,
        /// so the mode is cast directly. Failure gives IntPtr.Zero rather than -1.
        /// </summary>
        public static IntPtr OpenByPath(string path, FileMode mode = FileMode.Open, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            var nAccess = ToAccess(access);

            var handle = CreateFile(path, nAccess, (int)share, IntPtr.Zero, (int)mode, FILE_FLAG_BACKUP_SEMANTICS, IntPtr.Zero);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return IntPtr.Zero;
            }

            return handle;
        }

        /// <summary>
        /// The action runs only when the open succeeds. The handle is closed after the action
        /// returns or throws, so the action must not keep it.
        /// </summary>
        public static void RunByPath(string path, Action<IntPtr> action, FileMode mode = FileMode.Open, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var handle = OpenByPath(path, mode, access, share, throwOnError);

            if (IsInvalidHandle(handle))
                return;

            try
            {
                action(handle);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Returns default(T) without calling func when the open fails and throwOnError is false.
        /// </summary>
        public static T RunByPath<T>(string path, Func<IntPtr, T> func, FileMode mode = FileMode.Open, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            if (func == null)
                throw new ArgumentNullException(nameof(func));

            var handle = OpenByPath(path, mode, access, share, throwOnError);

            if (IsInvalidHandle(handle))
                return default(T);

            try
            {
                return func(handle);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// The Guid is turned into its 16 bytes and opened as an extended file id with backup
        /// semantics, so directories can be opened too.
        /// </summary>
        public static FileSystemEntry FromId(string volumeGuid, Guid id, bool throwOnError = true)
        {
            return FromId(volumeGuid, FILE_ID_TYPE.ExtendedFileIdType, id.ToByteArray(), FILE_FLAG_BACKUP_SEMANTICS, throwOnError);
        }

        /// <summary>
        /// The new entry takes ownership of the handle from OpenById and closes it in its
        /// constructor.
        /// </summary>
        private static FileSystemEntry FromId(string volumeGuid, FILE_ID_TYPE type, byte[] id, int dwFlagsAndAttributes, bool throwOnError)
        {
            var handle = OpenById(volumeGuid, type, id, dwFlagsAndAttributes, 0, FileShare.None, throwOnError);

            if (IsInvalidHandle(handle))
                return null;

            return new FileSystemEntry(handle);
        }

        /// <summary>
        /// Zero and -1 handles give false without calling CloseHandle. Otherwise the result is
        /// CloseHandle's own.
        /// </summary>
        public static bool Close(IntPtr handle)
        {
            if (IsInvalidHandle(handle))
                return false;

            return CloseHandle(handle);
        }

        /// <summary>
        /// Id-based counterpart of RunByPath: the handle is opened by file id and closed after the
        /// action, even if the action throws.
        /// </summary>
        public static void RunById(string volumeGuid, Guid id, Action<IntPtr> action, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var handle = OpenById(volumeGuid, id, access, share, throwOnError);

            if (IsInvalidHandle(handle))
                return;

            try
            {
                action(handle);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Returns default(T) without calling func when the id cannot be opened and throwOnError is
        /// false.
        /// </summary>
        public static T RunById<T>(string volumeGuid, Guid id, Func<IntPtr, T> func, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            if (func == null)
                throw new ArgumentNullException(nameof(func));

            var handle = OpenById(volumeGuid, id, access, share, throwOnError);

            if (IsInvalidHandle(handle))
                return default(T);

            try
            {
                return func(handle);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        public static bool CreateDirectoryByPath(string path, bool throwOnError = true)
        {
            // Uses default security and creates one level only, so the parent directory must
            // already exist, and an existing path makes the call fail.
            if (!CreateDirectory(path, IntPtr.Zero))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves the id to a final path and sets the attributes by path. The value returned is
        /// entry.Attributes as read when the entry was opened, i.e. the attributes before this
        /// change, or 0 when a step fails.
        /// </summary>
        public static FileAttributes SetAttributesById(string volumeGuid, Guid id, FileAttributes attributes, bool throwOnError = true)
        {
            var entry = FromId(volumeGuid, id, throwOnError);
            if (entry == null)
                return 0;

            var fullPath = entry.GetFinalPath(FinalPathOptions.VOLUME_NAME_DOS, true);

            if (!SetAttributesByPath(fullPath, attributes, throwOnError))
                return 0;

            return entry.Attributes;
        }

        public static bool SetAttributesByPath(string path, FileAttributes attributes, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            // Replaces the whole attribute set. To change one flag, read the current attributes
            // first and combine them, as Unprotect does.
            if (!SetFileAttributes(path, attributes))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return false;
            }

            return true;
        }

        public static bool SetBasicInformationByPath(string path, FileSystemBasicInfo basicInfo, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (basicInfo == null)
                throw new ArgumentNullException(nameof(basicInfo));

            // Passes the four times and the attributes of the FileSystemBasicInfo on to the
            // overload that takes them one by one.
            return SetBasicInformationByPath(path, basicInfo.CreationTime, basicInfo.LastAccessTime, basicInfo.LastWriteTime, basicInfo.ChangeTime, basicInfo.Attributes, throwOnError);
        }

        public static bool SetBasicInformationByPath(string path, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, DateTime changeTime, FileAttributes attributes, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            // FILE_WRITE_ATTRIBUTES is the only access requested, which is what a FileBasicInfo
            // write needs.
            var handle = CreateFile(throwOnError, path, FILE_WRITE_ATTRIBUTES);

            if (IsInvalidHandle(handle))
                return false;

            try
            {
                return SetBasicInformationByHandle(handle, creationTime, lastAccessTime, lastWriteTime, changeTime, attributes, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// A name with no directory separator renames within the same directory: C:\a\old.txt with
        /// new.txt becomes C:\a\new.txt, and a bare old.txt becomes new.txt. A name with a
        /// separator must be rooted, such as D:\x\y; a relative one such as sub\x throws an
        /// ArgumentException.
        /// </summary>
        public static bool RenameByPath(string path, string newName, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (newName == null)
                throw new ArgumentNullException(nameof(newName));

            string newPath;

            if (newName.IndexOf(Path.DirectorySeparatorChar) < 0)
            {
                var newDirname = Path.GetDirectoryName(path);
                if (string.IsNullOrEmpty(newDirname))
                {
                    newPath = newName;
                }
                else
                {
                    newPath = Path.Combine(newDirname, newName);
                }
            }
            else
            {
                if (Path.IsPathRooted(newName))
                    newPath = newName;
                else
                    throw new ArgumentException(null, nameof(newName));
            }

            var handle = CreateFile(throwOnError, path, DELETE);

            if (IsInvalidHandle(handle))
                return false;

            try
            {
                var info = default(FILE_RENAME_INFO);
                // The name length is in bytes, two per UTF-16 character. The buffer also holds two
                // bytes for the terminator: for C:\a\b (6 characters), FileNameLength is 12 and
                // size is offset + 14.
                info.FileNameLength = 2 * newPath.Length;

                var offset = (int)Marshal.OffsetOf<FILE_RENAME_INFO>("FileName");
                var size = offset + info.FileNameLength + 2;

                var ptr = Marshal.AllocHGlobal(size);

                try
                {
                    // Writes the header first; ReplaceIfExists stays false, so the rename fails if
                    // the target exists. The name and its terminator are then copied over the
                    // FileName slot.
                    Marshal.StructureToPtr(info, ptr, false);
                    var charArray = (newPath + '\0').ToCharArray();
                    Marshal.Copy(charArray, 0, (IntPtr)((long)ptr + offset), charArray.Length);

                    if (!SetFileInformationByHandle(handle, FILE_INFO_BY_HANDLE_CLASS.FileRenameInfo, ptr, size))
                    {
                        if (throwOnError)
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        return false;
                    }

                    return true;
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Resolves the id to its current full path, then applies the same rename rules as
        /// RenameByPath to newName.
        /// </summary>
        public static bool RenameById(string volumeGuid, Guid id, string newName, bool throwOnError = true)
        {
            if (volumeGuid == null)
                throw new ArgumentNullException(nameof(volumeGuid));
            if (newName == null)
                throw new ArgumentNullException(nameof(newName));

            var entry = FromId(volumeGuid, id, throwOnError);
            if (entry == null)
                return false;

            var fullPath = entry.GetFinalPath(FinalPathOptions.VOLUME_NAME_DOS, true);

            return RenameByPath(fullPath, newName, throwOnError);
        }

        public static bool SetBasicInformationById(string volumeGuid, Guid id, FileSystemBasicInfo basicInfo, bool throwOnError = true)
        {
            if (volumeGuid == null)
                throw new ArgumentNullException(nameof(volumeGuid));

            // Passes the four times and the attributes of the FileSystemBasicInfo on to the
            // overload that opens the file by id.
            return SetBasicInformationById(volumeGuid, id, basicInfo.CreationTime, basicInfo.LastAccessTime, basicInfo.LastWriteTime, basicInfo.ChangeTime, basicInfo.Attributes, throwOnError);
        }

        public static bool SetBasicInformationById(string volumeGuid, Guid id, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, DateTime changeTime, FileAttributes attributes, bool throwOnError = true)
        {
            if (volumeGuid == null)
                throw new ArgumentNullException(nameof(volumeGuid));

            // Opens by id with FILE_WRITE_ATTRIBUTES as a raw mask cast to FileAccess, which
            // ToAccess passes through unchanged, and with no sharing.
            var handle = OpenById(volumeGuid, id, (FileAccess)FILE_WRITE_ATTRIBUTES, FileShare.None, throwOnError);

            if (IsInvalidHandle(handle))
                return false;

            try
            {
                return SetBasicInformationByHandle(handle, creationTime, lastAccessTime, lastWriteTime, changeTime, attributes, throwOnError);
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Each DateTime.MinValue is stored as 0, which tells Windows to leave that time unchanged.
        /// A time whose Kind is Unspecified throws an ArgumentException before the handle is used.
        /// </summary>
        private static bool SetBasicInformationByHandle(IntPtr handle, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, DateTime changeTime, FileAttributes attributes, bool throwOnError = true)
        {
            var info = default(FILE_BASIC_INFO);

            info.CreationTimeUtc = creationTime;
            info.ChangeTimeUtc = changeTime;
            info.LastAccessTimeUtc = lastAccessTime;
            info.LastWriteTimeUtc = lastWriteTime;
            info.FileAttributes = attributes;

            if (!SetFileInformationByHandle(handle, FILE_INFO_BY_HANDLE_CLASS.FileBasicInfo, ref info, Marshal.SizeOf<FILE_BASIC_INFO>()))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the id cannot be opened or the entry is not read-only. Otherwise it
        /// clears only ReadOnly and keeps every other attribute bit.
        /// </summary>
        public static bool Unprotect(string volumeGuid, Guid id, bool throwOnError = true)
        {
            var entry = FromId(volumeGuid, id, throwOnError);

            if (entry == null || !entry.Attributes.HasFlag(FileAttributes.ReadOnly))
                return false;

            var attributes = entry.Attributes & ~(FileAttributes.ReadOnly);

            var fullPath = entry.GetFinalPath(FinalPathOptions.VOLUME_NAME_DOS, true);

            return SetAttributesByPath(fullPath, attributes, throwOnError);
        }

        public static bool DeleteById(string volumeGuid, Guid id, bool unprotect = false, bool throwOnError = true)
        {
            if (volumeGuid == null)
                throw new ArgumentNullException(nameof(volumeGuid));

            // Resolves the id to an entry and its final path, then deletes by path, so the
            // unprotect and throwOnError rules of DeleteByPath apply.
            var entry = FromId(volumeGuid, id, throwOnError);

            if (entry == null)
                return false;

            var fullPath = entry.GetFinalPath(FinalPathOptions.VOLUME_NAME_DOS, true);

            return DeleteByPath(fullPath, unprotect, throwOnError);
        }

        public static bool DeleteByPath(string path, bool unprotect = false, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            var attributes = GetFileAttributes(path);

            // A path that cannot be queried gives false without throwing, even when throwOnError
            // is true.
            if (attributes == INVALID_FILE_ATTRIBUTES)
                return false;

            var fileAttributes = (FileAttributes)attributes;

            // Read-only entries cannot take a delete disposition, so ReadOnly is cleared first
            // when unprotect is set. The result of that step is not checked.
            if (unprotect && fileAttributes.HasFlag(FileAttributes.ReadOnly))
            {
                fileAttributes &= ~(FileAttributes.ReadOnly);
                SetAttributesByPath(path, fileAttributes, throwOnError);
            }

            var handle = CreateFile(throwOnError, path, DELETE);

            if (IsInvalidHandle(handle))
                return false;

            try
            {
                // Setting the delete disposition marks the entry for removal. It disappears when
                // the handle is closed in the finally block, and a directory must be empty for
                // this to succeed.
                var info = default(FILE_DISPOSITION_INFO);
                info.DeleteFile = true;

                if (!SetFileInformationByHandle(handle, FILE_INFO_BY_HANDLE_CLASS.FileDispositionInfo, ref info, Marshal.SizeOf<FILE_DISPOSITION_INFO>()))
                {
                    if (throwOnError)
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    return false;
                }

                return true;
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        /// <summary>
        /// Same as OpenByPath, but adds FILE_FLAG_OPEN_REPARSE_POINT so a link or junction is
        /// opened itself. The caller owns the returned handle.
        /// </summary>
        public static IntPtr OpenReparsePointByPath(string path, FileMode mode = FileMode.Open, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            var nAccess = ToAccess(access);

            const int flagsAndAttributes = FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT;

            var handle = CreateFile(path, nAccess, (int)share, IntPtr.Zero, (int)mode, flagsAndAttributes, IntPtr.Zero);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return IntPtr.Zero;
            }

            return handle;
        }

        /// <summary>
        /// Opens by extended file id without following reparse points. The caller owns the returned
        /// handle.
        /// </summary>
        public static IntPtr OpenReparsePointById(string volumeGuid, Guid id, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            return OpenById(volumeGuid, FILE_ID_TYPE.ExtendedFileIdType, id.ToByteArray(), FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT, access, share, throwOnError);
        }

        /// <summary>
        /// Opens by extended file id with backup semantics, following reparse points. The caller
        /// owns the returned handle.
        /// </summary>
        public static IntPtr OpenById(string volumeGuid, Guid id, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            return OpenById(volumeGuid, FILE_ID_TYPE.ExtendedFileIdType, id.ToByteArray(), FILE_FLAG_BACKUP_SEMANTICS, access, share, throwOnError);
        }

        /// <summary>
        /// Opens the volume with no access rights only as the hint OpenFileById needs, and closes
        /// it in the finally block. The file handle returned does not depend on it. Ids must be at
        /// most 16 bytes; shorter ones are padded with zeros, so an 8-byte id becomes those 8 bytes
        /// followed by 8 zero bytes.
        /// </summary>
        private static IntPtr OpenById(string volumeGuid, FILE_ID_TYPE type, byte[] id, int dwFlagsAndAttributes, FileAccess access = FileAccess.Read, FileShare share = FileShare.ReadWrite | FileShare.Delete, bool throwOnError = true)
        {
            if (volumeGuid == null)
                throw new ArgumentNullException(nameof(volumeGuid));

            var handle = CreateFile(throwOnError, volumeGuid);

            if (IsInvalidHandle(handle))
            {
                if (throwOnError)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return IntPtr.Zero;
            }

            try
            {
                var desc = default(FILE_ID_DESCRIPTOR);

                desc.dwSize = Marshal.SizeOf<FILE_ID_DESCRIPTOR>();

                if (id.Length != 16)
                {
                    var array = new byte[16];
                    Buffer.BlockCopy(id, 0, array, 0, id.Length);
                    id = array;
                }

                desc.Type = type;
                desc.FileId = id;

                var nAccess = ToAccess(access);

                var h = OpenFileById(handle, ref desc, nAccess, (int)share, IntPtr.Zero, dwFlagsAndAttributes);

                if (IsInvalidHandle(h))
                {
                    var gle = Marshal.GetLastWin32Error();

                    // Incapable to distinguish ERROR_INVALID_PARAMETER error code.

                    if (gle == ERROR_INVALID_PARAMETER)
                    {
                        // Callers therefore see a missing id as ERROR_PATH_NOT_FOUND.
                        gle = ERROR_PATH_NOT_FOUND;
                    }

                    if (throwOnError)
                        throw new Win32Exception(gle);
                    return IntPtr.Zero;
                }

                return h;
            }
            finally
            {
                CloseHandle(handle);
            }
        }

        public static bool IsRecycleBinPath(string path)
        {
            // Case-insensitive match on the folder name with a backslash on both sides, so
            // C:\$Recycle.Bin\x matches while C:\$Recycle.Bin does not. A null path makes the
            // lifted comparison null >= 0, which is false.
            return path?.IndexOf(@"\$recycle.bin\", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Lazy factories pass throwOnError false, so an entry that is not a reparse point, or any
        /// failure, leaves the property null.
        /// </summary>
        private FileSystemMountPoint GetMountPoint() { return GetMountPoint(FullName, false); }

        private FileSystemSymbolicLink GetSymbolicLink() { return GetSymbolicLink(FullName, false); }

        /// <summary>
        /// GetDirectoryName gives null for a root, so a root has no parent. A failed open gives
        /// null. If the constructor throws, the Lazy keeps that exception and rethrows it on every
        /// later read of Parent.
        /// </summary>
        private FileSystemEntry GetParent()
        {
            var parentName = Path.GetDirectoryName(FullName);
            if (parentName == null)
                return null;
            var handle = CreateFile(false, parentName);

            if (IsInvalidHandle(handle))
                return null;

            return new FileSystemEntry(handle);
        }

        /// <summary>
        /// info starts as default, so the tag stays 0 whenever the open or the query fails.
        /// </summary>
        private uint GetReparsePointTag()
        {
            var info = default(FILE_ATTRIBUTE_TAG_INFO);

            var handle = CreateFile(false, FullName);
            if (handle != IntPtr.Zero)
            {
                GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileAttributeTagInfo, out info, Marshal.SizeOf<FILE_ATTRIBUTE_TAG_INFO>());
                CloseHandle(handle);
            }

            return info.ReparseTag;
        }

        /// <summary>
        /// Same pattern as GetReparsePointTag: a default structure, whose fields stay 0 unless the
        /// query succeeds.
        /// </summary>
        private FILE_STORAGE_INFO GetStorageInfo()
        {
            var info = default(FILE_STORAGE_INFO);

            var handle = CreateFile(false, FullName);
            if (handle != IntPtr.Zero)
            {
                GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileStorageInfo, out info, Marshal.SizeOf<FILE_STORAGE_INFO>());
                CloseHandle(handle);
            }

            return info;
        }

        /// <summary>
        /// Same pattern again: fields stay 0 when the query fails, which AllocationSize,
        /// NumberOfLinks and Size then report.
        /// </summary>
        private FILE_STANDARD_INFO GetStandardInfo()
        {
            var info = default(FILE_STANDARD_INFO);

            var handle = CreateFile(false, FullName);
            if (handle != IntPtr.Zero)
            {
                GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileStandardInfo, out info, Marshal.SizeOf<FILE_STANDARD_INFO>());
                CloseHandle(handle);
            }

            return info;
        }

        private static bool IsInvalidHandle(IntPtr handle)
        {
            return handle == IntPtr.Zero || handle == INVALID_HANDLE_VALUE;
        }

        /// <summary>
        /// Negative values and values that DateTime.FromFileTime rejects both give
        /// DateTime.MinValue. A value of 0 gives the FILETIME epoch. The conversion goes through
        /// local time and back, so the result always has Kind Utc.
        /// </summary>
        private static DateTime FileTimeToUniversalDateTime(long fileTime)
        {
            if (fileTime < 0)
                return DateTime.MinValue;
            try
            {
                return DateTime.FromFileTime(fileTime).ToUniversalTime();
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// DateTime.MinValue gives 0, meaning "no change" when written. Unspecified Kind is
        /// rejected because the conversion needs to know the time zone. ToLocalTime followed by
        /// ToFileTime produces a UTC FILETIME for both Utc and Local inputs, and a date before the
        /// epoch gives 0.
        /// </summary>
        private static long DateTimeToFileTime(DateTime dateTime)
        {
            if (dateTime == DateTime.MinValue)
                return 0L;
            if (dateTime.Kind == DateTimeKind.Unspecified)
                throw new ArgumentException("DateTime's Kind property value must be specified.", "dateTime");
            try
            {
                return dateTime.ToLocalTime().ToFileTime();
            }
            catch
            {
                return 0L;
            }
        }
    }
}

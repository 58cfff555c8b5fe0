// Stand-in for the EaseFilter filter driver SDK's WinData: the Windows I/O values and file
// information records carried in a filter message (Windows' own numbering).
using System;
using System.Runtime.InteropServices;

namespace EaseFilter.CommonObjects
{
    public static class WinData
    {
        [Flags]
        public enum DisiredAccess : uint
        {
            READ_DATA = 0x0001,
            WRITE_DATA = 0x0002,
            APPEND_DATA = 0x0004,
            FILE_READ_EA = 0x0008,
            FILE_WRITE_EA = 0x0010,
            FILE_EXECUTE = 0x0020,
            FILE_READ_ATTRIBUTES = 0x0080,
            FILE_WRITE_ATTRIBUTES = 0x0100,
            DELETE = 0x00010000,
            READ_CONTROL = 0x00020000,
            SYNCHRONIZE = 0x00100000,
        }

        [Flags]
        public enum CreateOptions : uint
        {
            FILE_SYNCHRONOUS_IO_NONALERT = 0x00000020,
            FILE_NON_DIRECTORY_FILE = 0x00000040,
            FILE_OPEN_NO_RECALL = 0x00400000,
        }

        public enum Disposition : uint
        {
            FILE_SUPERSEDE = 0,
            FILE_OPEN = 1,
            FILE_CREATE = 2,
            FILE_OPEN_IF = 3,
            FILE_OVERWRITE = 4,
            FILE_OVERWRITE_IF = 5,
        }

        [Flags]
        public enum ShareAccess : uint
        {
            FILE_SHARE_READ = 1,
            FILE_SHARE_WRITE = 2,
            FILE_SHARE_DELETE = 4,
        }

        public enum CreateStatus : uint
        {
            FILE_SUPERSEDED = 0,
            FILE_OPENED = 1,
            FILE_CREATED = 2,
            FILE_OVERWRITTEN = 3,
            FILE_EXISTS = 4,
            FILE_DOES_NOT_EXIST = 5,
        }

        public enum FileInfomationClass : uint
        {
            FileBasicInformation = 4,
            FileStandardInformation = 5,
            FileInternalInformation = 6,
            FileRenameInformation = 10,
            FileDispositionInformation = 13,
            FileEndOfFileInformation = 20,
            FileNetworkOpenInformation = 34,
        }

        [Flags]
        public enum SecurityInformation : uint
        {
            OWNER_SECURITY_INFORMATION = 1,
            GROUP_SECURITY_INFORMATION = 2,
            DACL_SECURITY_INFORMATION = 4,
            SACL_SECURITY_INFORMATION = 8,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FileBasicInformation
        {
            public long CreationTime;
            public long LastAccessTime;
            public long LastWriteTime;
            public long ChangeTime;
            public uint FileAttributes;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FileStandardInformation
        {
            public long AllocationSize;
            public long EndOfFile;
            public uint NumberOfLinks;
            public byte DeletePending;
            public byte Directory;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FileNetworkInformation
        {
            public long CreationTime;
            public long LastAccessTime;
            public long LastWriteTime;
            public long ChangeTime;
            public long AllocationSize;
            public long FileSize;
            public uint FileAttributes;
        }
    }
}

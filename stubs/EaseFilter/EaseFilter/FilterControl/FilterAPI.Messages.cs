// Stand-in for the EaseFilter filter driver SDK's FilterAPI: the message the driver sends for each
// file I/O, its kinds, and the SID helpers the callers use (done in managed code here).
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace EaseFilter.FilterControl
{
    public static partial class FilterAPI
    {
        [Flags]
        public enum MessageType : uint
        {
            PRE_CREATE = 0x00000001,
            POST_CREATE = 0x00000002,
            POST_FASTIO_WRITE = 0x00000004,
            POST_CACHE_WRITE = 0x00000008,
            POST_NOCACHE_WRITE = 0x00000010,
            POST_PAGING_IO_WRITE = 0x00000020,
            PRE_QUERY_INFORMATION = 0x00000040,
            POST_QUERY_INFORMATION = 0x00000080,
            PRE_SET_INFORMATION = 0x00000100,
            POST_SET_INFORMATION = 0x00000200,
            PRE_QUERY_SECURITY = 0x00000400,
            POST_QUERY_SECURITY = 0x00000800,
            PRE_SET_SECURITY = 0x00001000,
            POST_SET_SECURITY = 0x00002000,
        }

        /// <summary>One file I/O notification from the filter driver.</summary>
        public struct MessageSendData
        {
            public uint MessageId;
            public IntPtr FileObject;
            public IntPtr FsContext;
            public uint MessageType;
            public uint ProcessId;
            public uint ThreadId;
            public long Offset;
            public uint Length;
            public long FileSize;
            public long TransactionTime;
            public long CreationTime;
            public long LastAccessTime;
            public long LastWriteTime;
            public uint FileAttributes;
            public uint DesiredAccess;
            public uint Disposition;
            public uint SharedAccess;
            public uint CreateOptions;
            public uint CreateStatus;
            public uint InfoClass;
            public uint Status;
            public string FileName;
            public byte[] Sid;
            public uint DataBufferLength;
            public byte[] DataBuffer;
        }

        /// <summary>Writes the SID at sidBuffer as text into memory the caller frees with LocalFree.</summary>
        public static bool ConvertSidToStringSid(IntPtr sidBuffer, out IntPtr stringSid)
        {
            stringSid = IntPtr.Zero;
            if (sidBuffer == IntPtr.Zero)
            {
                return false;
            }

            try
            {
                stringSid = Marshal.StringToHGlobalAuto(new SecurityIdentifier(sidBuffer).Value);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public static IntPtr LocalFree(IntPtr memory)
        {
            Marshal.FreeHGlobal(memory);
            return IntPtr.Zero;
        }
    }
}

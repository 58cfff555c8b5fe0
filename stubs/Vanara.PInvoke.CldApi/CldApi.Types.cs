// Stand-in for the types of Vanara.PInvoke.CldApi (the Windows Cloud Files API, cfapi.h) that the
// product uses: the same names and values, no native layout beyond what the product marshals itself.
using System;
using System.Runtime.InteropServices;
using static Vanara.PInvoke.Kernel32;

namespace Vanara.PInvoke
{
    public static partial class CldApi
    {
        public delegate void CF_CALLBACK(in CF_CALLBACK_INFO CallbackInfo, in CF_CALLBACK_PARAMETERS CallbackParameters);

        public enum CF_CALLBACK_TYPE : uint
        {
            CF_CALLBACK_TYPE_FETCH_DATA = 0,
            CF_CALLBACK_TYPE_VALIDATE_DATA = 1,
            CF_CALLBACK_TYPE_CANCEL_FETCH_DATA = 2,
            CF_CALLBACK_TYPE_FETCH_PLACEHOLDERS = 3,
            CF_CALLBACK_TYPE_CANCEL_FETCH_PLACEHOLDERS = 4,
            CF_CALLBACK_TYPE_NOTIFY_FILE_OPEN_COMPLETION = 5,
            CF_CALLBACK_TYPE_NOTIFY_FILE_CLOSE_COMPLETION = 6,
            CF_CALLBACK_TYPE_NOTIFY_DEHYDRATE = 7,
            CF_CALLBACK_TYPE_NOTIFY_DEHYDRATE_COMPLETION = 8,
            CF_CALLBACK_TYPE_NOTIFY_DELETE = 9,
            CF_CALLBACK_TYPE_NOTIFY_DELETE_COMPLETION = 10,
            CF_CALLBACK_TYPE_NOTIFY_RENAME = 11,
            CF_CALLBACK_TYPE_NOTIFY_RENAME_COMPLETION = 12,
            CF_CALLBACK_TYPE_NONE = 0xffffffff,
        }

        [Flags]
        public enum CF_CONNECT_FLAGS : uint
        {
            CF_CONNECT_FLAG_NONE = 0,
            CF_CONNECT_FLAG_REQUIRE_PROCESS_INFO = 2,
            CF_CONNECT_FLAG_REQUIRE_FULL_FILE_PATH = 4,
            CF_CONNECT_FLAG_BLOCK_SELF_IMPLICIT_HYDRATION = 8,
        }

        [Flags]
        public enum CF_CONVERT_FLAGS : uint
        {
            CF_CONVERT_FLAG_NONE = 0,
            CF_CONVERT_FLAG_MARK_IN_SYNC = 1,
            CF_CONVERT_FLAG_DEHYDRATE = 2,
            CF_CONVERT_FLAG_ENABLE_ON_DEMAND_POPULATION = 4,
            CF_CONVERT_FLAG_ALWAYS_FULL = 8,
        }

        [Flags]
        public enum CF_CREATE_FLAGS : uint
        {
            CF_CREATE_FLAG_NONE = 0,
            CF_CREATE_FLAG_STOP_ON_ERROR = 1,
        }

        [Flags]
        public enum CF_HYDRATE_FLAGS : uint
        {
            CF_HYDRATE_FLAG_NONE = 0,
        }

        public enum CF_IN_SYNC_STATE
        {
            CF_IN_SYNC_STATE_NOT_IN_SYNC = 0,
            CF_IN_SYNC_STATE_IN_SYNC = 1,
        }

        [Flags]
        public enum CF_OPEN_FILE_FLAGS : uint
        {
            CF_OPEN_FILE_FLAG_NONE = 0,
            CF_OPEN_FILE_FLAG_EXCLUSIVE = 1,
            CF_OPEN_FILE_FLAG_WRITE_ACCESS = 2,
            CF_OPEN_FILE_FLAG_DELETE_ACCESS = 4,
            CF_OPEN_FILE_FLAG_FOREGROUND = 8,
        }

        [Flags]
        public enum CF_OPERATION_ACK_DELETE_FLAGS : uint
        {
            CF_OPERATION_ACK_DELETE_FLAG_NONE = 0,
        }

        [Flags]
        public enum CF_OPERATION_ACK_RENAME_FLAGS : uint
        {
            CF_OPERATION_ACK_RENAME_FLAG_NONE = 0,
        }

        [Flags]
        public enum CF_OPERATION_TRANSFER_DATA_FLAGS : uint
        {
            CF_OPERATION_TRANSFER_DATA_FLAG_NONE = 0,
        }

        [Flags]
        public enum CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAGS : uint
        {
            CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAG_NONE = 0,
            CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAG_STOP_ON_ERROR = 1,
            CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAG_DISABLE_ON_DEMAND_POPULATION = 2,
        }

        public enum CF_OPERATION_TYPE
        {
            CF_OPERATION_TYPE_TRANSFER_DATA = 0,
            CF_OPERATION_TYPE_RETRIEVE_DATA = 1,
            CF_OPERATION_TYPE_ACK_DATA = 2,
            CF_OPERATION_TYPE_RESTART_HYDRATION = 3,
            CF_OPERATION_TYPE_TRANSFER_PLACEHOLDERS = 4,
            CF_OPERATION_TYPE_ACK_DEHYDRATE = 5,
            CF_OPERATION_TYPE_ACK_DELETE = 6,
            CF_OPERATION_TYPE_ACK_RENAME = 7,
        }

        public enum CF_PIN_STATE
        {
            CF_PIN_STATE_UNSPECIFIED = 0,
            CF_PIN_STATE_PINNED = 1,
            CF_PIN_STATE_UNPINNED = 2,
            CF_PIN_STATE_EXCLUDED = 3,
            CF_PIN_STATE_INHERIT = 4,
        }

        [Flags]
        public enum CF_PLACEHOLDER_CREATE_FLAGS : uint
        {
            CF_PLACEHOLDER_CREATE_FLAG_NONE = 0,
            CF_PLACEHOLDER_CREATE_FLAG_DISABLE_ON_DEMAND_POPULATION = 1,
            CF_PLACEHOLDER_CREATE_FLAG_MARK_IN_SYNC = 2,
            CF_PLACEHOLDER_CREATE_FLAG_SUPERSEDE = 4,
            CF_PLACEHOLDER_CREATE_FLAG_ALWAYS_FULL = 8,
        }

        [Flags]
        public enum CF_PLACEHOLDER_STATE : uint
        {
            CF_PLACEHOLDER_STATE_NO_STATES = 0,
            CF_PLACEHOLDER_STATE_PLACEHOLDER = 1,
            CF_PLACEHOLDER_STATE_SYNC_ROOT = 2,
            CF_PLACEHOLDER_STATE_ESSENTIAL_PROP_PRESENT = 4,
            CF_PLACEHOLDER_STATE_IN_SYNC = 8,
            CF_PLACEHOLDER_STATE_PARTIAL = 0x10,
            CF_PLACEHOLDER_STATE_PARTIALLY_ON_DISK = 0x20,
            CF_PLACEHOLDER_STATE_INVALID = 0xffffffff,
        }

        [Flags]
        public enum CF_REVERT_FLAGS : uint
        {
            CF_REVERT_FLAG_NONE = 0,
        }

        [Flags]
        public enum CF_SET_IN_SYNC_FLAGS : uint
        {
            CF_SET_IN_SYNC_FLAG_NONE = 0,
        }

        [Flags]
        public enum CF_SET_PIN_FLAGS : uint
        {
            CF_SET_PIN_FLAG_NONE = 0,
            CF_SET_PIN_FLAG_RECURSE = 1,
            CF_SET_PIN_FLAG_RECURSE_ONLY = 2,
            CF_SET_PIN_FLAG_RECURSE_STOP_ON_ERROR = 4,
        }

        [Flags]
        public enum CF_SYNC_PROVIDER_STATUS : uint
        {
            CF_PROVIDER_STATUS_DISCONNECTED = 0,
            CF_PROVIDER_STATUS_IDLE = 1,
            CF_PROVIDER_STATUS_POPULATE_NAMESPACE = 2,
            CF_PROVIDER_STATUS_POPULATE_METADATA = 4,
            CF_PROVIDER_STATUS_POPULATE_CONTENT = 8,
            CF_PROVIDER_STATUS_SYNC_INCREMENTAL = 0x10,
            CF_PROVIDER_STATUS_SYNC_FULL = 0x20,
            CF_PROVIDER_STATUS_CONNECTIVITY_LOST = 0x40,
            CF_PROVIDER_STATUS_CLEAR_FLAGS = 0x80000000,
            CF_PROVIDER_STATUS_TERMINATED = 0xfffffffe,
            CF_PROVIDER_STATUS_ERROR = 0xffffffff,
        }

        [Flags]
        public enum CF_UPDATE_FLAGS : uint
        {
            CF_UPDATE_FLAG_NONE = 0,
            CF_UPDATE_FLAG_VERIFY_IN_SYNC = 1,
            CF_UPDATE_FLAG_MARK_IN_SYNC = 2,
            CF_UPDATE_FLAG_DEHYDRATE = 4,
            CF_UPDATE_FLAG_ENABLE_ON_DEMAND_POPULATION = 8,
            CF_UPDATE_FLAG_DISABLE_ON_DEMAND_POPULATION = 0x10,
            CF_UPDATE_FLAG_REMOVE_FILE_IDENTITY = 0x20,
            CF_UPDATE_FLAG_CLEAR_IN_SYNC = 0x40,
            CF_UPDATE_FLAG_REMOVE_PROPERTY = 0x80,
            CF_UPDATE_FLAG_PASSTHROUGH_FS_METADATA = 0x100,
            CF_UPDATE_FLAG_ALWAYS_FULL = 0x200,
            CF_UPDATE_FLAG_ALLOW_PARTIAL = 0x400,
        }

        /// <summary>A protected handle to a placeholder, opened by <see cref="CfOpenFileWithOplock"/>.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HCFFILE
        {
            private readonly IntPtr handle;

            public HCFFILE(IntPtr preexistingHandle) => handle = preexistingHandle;

            public bool IsNull => handle == IntPtr.Zero;

            public IntPtr DangerousGetHandle() => handle;

            public static explicit operator IntPtr(HCFFILE h) => h.handle;

            public static implicit operator HCFFILE(IntPtr h) => new HCFFILE(h);
        }

        /// <summary>Owns an <see cref="HCFFILE"/>; disposing it closes the handle.</summary>
        public class SafeHCFFILE : SafeHANDLE
        {
            public SafeHCFFILE(IntPtr preexistingHandle, bool ownsHandle = true) : base(preexistingHandle, ownsHandle) { }

            private SafeHCFFILE() : base() { }

            public static implicit operator HCFFILE(SafeHCFFILE h) => h.handle;

            protected override bool InternalReleaseHandle()
            {
                CfCloseHandle(handle);
                return true;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CF_CONNECTION_KEY
        {
            public long Internal;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CF_TRANSFER_KEY
        {
            public long Internal;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CF_FILE_RANGE
        {
            public long StartingOffset;
            public long Length;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CF_FS_METADATA
        {
            public FILE_BASIC_INFO BasicInfo;
            public long FileSize;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CF_PLACEHOLDER_CREATE_INFO
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string RelativeFileName;
            public CF_FS_METADATA FsMetadata;
            public IntPtr FileIdentity;
            public uint FileIdentityLength;
            public CF_PLACEHOLDER_CREATE_FLAGS Flags;
            public HRESULT Result;
            public long CreateUsn;
        }

        public struct CF_PLACEHOLDER_BASIC_INFO
        {
            public CF_PIN_STATE PinState;
            public CF_IN_SYNC_STATE InSyncState;
            public long FileId;
            public long SyncRootFileId;
            public uint FileIdentityLength;
            public byte[] FileIdentity;
        }

        public struct CF_PLACEHOLDER_STANDARD_INFO
        {
            public long OnDiskDataSize;
            public long ValidatedDataSize;
            public long ModifiedDataSize;
            public long PropertiesSize;
            public CF_PIN_STATE PinState;
            public CF_IN_SYNC_STATE InSyncState;
            public long FileId;
            public long SyncRootFileId;
            public uint FileIdentityLength;
            public byte[] FileIdentity;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CF_PROCESS_INFO
        {
            public uint StructSize;
            public uint ProcessId;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string ImagePath;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CF_SYNC_STATUS
        {
            public uint StructSize;
            public uint Code;
            public uint DescriptionOffset;
            public uint DescriptionLength;
            public uint DeviceIdOffset;
            public uint DeviceIdLength;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CF_OPERATION_INFO
        {
            public uint StructSize;
            public CF_OPERATION_TYPE Type;
            public CF_CONNECTION_KEY ConnectionKey;
            public CF_TRANSFER_KEY TransferKey;
            public IntPtr CorrelationVector;
            public IntPtr SyncStatus;
            public long RequestKey;
        }

        /// <summary>What a callback is about: the sync root connection, the file and the request.</summary>
        public struct CF_CALLBACK_INFO
        {
            public CF_CONNECTION_KEY ConnectionKey;
            public string VolumeDosName;
            public long FileId;
            public long FileSize;
            public IntPtr FileIdentity;
            public uint FileIdentityLength;
            public string NormalizedPath;
            public CF_TRANSFER_KEY TransferKey;
            public IntPtr CorrelationVector;
            public IntPtr ProcessInfo;
            public long RequestKey;
        }

        /// <summary>The parameters of a callback; the member that fits its type is set.</summary>
        public struct CF_CALLBACK_PARAMETERS
        {
            public FETCHDATA FetchData;
            public FETCHPLACEHOLDERS FetchPlaceholders;
            public RENAME Rename;
            public RENAMECOMPLETION RenameCompletion;

            public struct FETCHDATA
            {
                public long RequiredFileOffset;
                public long RequiredLength;
            }

            public struct FETCHPLACEHOLDERS
            {
                public string Pattern;
            }

            public struct RENAME
            {
                public string TargetPath;
            }

            public struct RENAMECOMPLETION
            {
                public string SourcePath;
            }
        }

        public struct CF_CALLBACK_REGISTRATION
        {
            public CF_CALLBACK_TYPE Type;
            public CF_CALLBACK Callback;

            public static readonly CF_CALLBACK_REGISTRATION CF_CALLBACK_REGISTRATION_END =
                new CF_CALLBACK_REGISTRATION { Type = CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NONE };
        }

        /// <summary>The parameters of an operation given to <see cref="CfExecute"/>; the member that fits its type is set.</summary>
        public struct CF_OPERATION_PARAMETERS
        {
            public TRANSFERDATA TransferData;
            public TRANSFERPLACEHOLDERS TransferPlaceholders;
            public ACKDELETE AckDelete;
            public ACKRENAME AckRename;

            public static CF_OPERATION_PARAMETERS Create(TRANSFERDATA value) => new CF_OPERATION_PARAMETERS { TransferData = value };

            public static CF_OPERATION_PARAMETERS Create(TRANSFERPLACEHOLDERS value) => new CF_OPERATION_PARAMETERS { TransferPlaceholders = value };

            public static CF_OPERATION_PARAMETERS Create(ACKDELETE value) => new CF_OPERATION_PARAMETERS { AckDelete = value };

            public static CF_OPERATION_PARAMETERS Create(ACKRENAME value) => new CF_OPERATION_PARAMETERS { AckRename = value };

            public struct TRANSFERDATA
            {
                public CF_OPERATION_TRANSFER_DATA_FLAGS Flags;
                public NTStatus CompletionStatus;
                public IntPtr Buffer;
                public long Offset;
                public long Length;
            }

            public struct TRANSFERPLACEHOLDERS
            {
                public CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAGS Flags;
                public NTStatus CompletionStatus;
                public long PlaceholderTotalCount;
                public IntPtr PlaceholderArray;
                public uint PlaceholderCount;
                public uint EntriesProcessed;
            }

            public struct ACKDELETE
            {
                public CF_OPERATION_ACK_DELETE_FLAGS Flags;
                public NTStatus CompletionStatus;
            }

            public struct ACKRENAME
            {
                public CF_OPERATION_ACK_RENAME_FLAGS Flags;
                public NTStatus CompletionStatus;
            }
        }
    }
}

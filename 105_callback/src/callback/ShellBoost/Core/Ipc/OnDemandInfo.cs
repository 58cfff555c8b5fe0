/*
 * Reads placeholder information from unmanaged memory into one managed object. FromBasic and
 * FromStandard each marshal a fixed header struct from the pointer and copy its fields. Each then
 * copies FileIdentityLength identity bytes found at a fixed offset after that header. FromBasic
 * leaves the four size fields at zero, since the basic header has none.
 */
using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Ipc
{
    internal class OnDemandInfo
    {
        internal struct SB_PLACEHOLDER_BASIC_INFO
        {
            public SB_PIN_STATE PinState;
            public SB_IN_SYNC_STATE InSyncState;
            public long FileId;
            public long SyncRootFileId;
            public int FileIdentityLength;
        }

        internal struct SB_PLACEHOLDER_STANDARD_INFO
        {
            public long OnDiskDataSize;
            public long ValidatedDataSize;
            public long ModifiedDataSize;
            public long PropertiesSize;
            public SB_PIN_STATE PinState;
            public SB_IN_SYNC_STATE InSyncState;
            public long FileId;
            public long SyncRootFileId;
            public int FileIdentityLength;
        }

        public long OnDiskDataSize;
        public long ValidatedDataSize;
        public long ModifiedDataSize;
        public long PropertiesSize;
        public SB_PIN_STATE PinState;
        public SB_IN_SYNC_STATE InSyncState;
        public long FileId;
        public long SyncRootFileId;
        public byte[] FileIdentity;

        /// <summary>
        /// These offsets are where the identity bytes follow FileIdentityLength, not the padded
        /// struct sizes. With four-byte state fields, 4×8 + 4 + 4 + 8 + 8 + 4 = 60 for the standard
        /// header, and 4 + 4 + 8 + 8 + 4 = 28 for the basic one.
        /// </summary>
        internal const int _fileIdentityStandardOffset = 60;
        internal const int _fileIdentityBasicOffset = 28;

        internal static OnDemandInfo FromBasic(IntPtr ptr)
        {
            OnDemandInfo info = new OnDemandInfo();
            var basic = Marshal.PtrToStructure<SB_PLACEHOLDER_BASIC_INFO>(ptr);
            info.PinState = basic.PinState;
            info.InSyncState = basic.InSyncState;
            info.FileId = basic.FileId;
            info.SyncRootFileId = basic.SyncRootFileId;
            // A zero length gives an empty array and copies nothing; the memory at ptr must cover
            // the header plus that many bytes.
            info.FileIdentity = new byte[basic.FileIdentityLength];
            Marshal.Copy(IntPtr.Add(ptr, _fileIdentityBasicOffset), info.FileIdentity, 0, basic.FileIdentityLength);
            return info;
        }

        internal static OnDemandInfo FromStandard(IntPtr ptr)
        {
            OnDemandInfo info = new OnDemandInfo();
            var standard = Marshal.PtrToStructure<SB_PLACEHOLDER_STANDARD_INFO>(ptr);
            info.OnDiskDataSize = standard.OnDiskDataSize;
            info.ValidatedDataSize = standard.ValidatedDataSize;
            info.ModifiedDataSize = standard.ModifiedDataSize;
            info.PropertiesSize = standard.PropertiesSize;
            info.PinState = standard.PinState;
            info.InSyncState = standard.InSyncState;
            info.FileId = standard.FileId;
            info.SyncRootFileId = standard.SyncRootFileId;
            info.FileIdentity = new byte[standard.FileIdentityLength];
            Marshal.Copy(IntPtr.Add(ptr, _fileIdentityStandardOffset), info.FileIdentity, 0, standard.FileIdentityLength);
            return info;
        }
    }
}

// Stand-in for the functions of Vanara.PInvoke.CldApi (the Windows Cloud Files API) that the product
// calls. The Cloud Files API is served by a Windows filter driver; this stand-in does on a local folder
// what can be done there: placeholders are plain files and folders that it creates, and their
// identity, in-sync state and pin state are kept in memory for the life of the process. A sync root
// connection keeps its callback table: hydrating a placeholder raises FETCH_DATA, and CfExecute writes
// the data it is given into the file. Protected handles are numbers that name a path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using static Vanara.PInvoke.Kernel32;

namespace Vanara.PInvoke
{
    public static partial class CldApi
    {
        private const uint ReparseTagCloud = 0x9000001A;
        private static readonly HRESULT E_HANDLE = unchecked((int)0x80070006);
        private static readonly HRESULT NotACloudFile = unchecked((int)0x80070178);
        private static readonly HRESULT AlreadyExists = unchecked((int)0x800700B7);
        private static readonly HRESULT SharingViolation = unchecked((int)0x80070020);
        private static readonly HRESULT NotUnderSyncRoot = unchecked((int)0x80070185);

        private static readonly object Gate = new object();
        private static readonly Dictionary<string, Placeholder> Placeholders = new Dictionary<string, Placeholder>(StringComparer.Ordinal);
        private static readonly Dictionary<long, string> Handles = new Dictionary<long, string>();
        private static readonly HashSet<string> ExclusivelyOpen = new HashSet<string>(StringComparer.Ordinal);
        private static readonly Dictionary<long, SyncRoot> Connections = new Dictionary<long, SyncRoot>();
        private static readonly Dictionary<long, string> Transfers = new Dictionary<long, string>();
        private static long _lastKey = 0x1000;
        private static long _usn;

        private sealed class Placeholder
        {
            public byte[] Identity = new byte[0];
            public bool InSync;
            public bool Hydrated = true;
            public CF_PIN_STATE PinState;
            public long FileId;
            public long Size = -1;
        }

        private sealed class SyncRoot
        {
            public string Path;
            public CF_CALLBACK_REGISTRATION[] Callbacks;
            public CF_SYNC_PROVIDER_STATUS Status = CF_SYNC_PROVIDER_STATUS.CF_PROVIDER_STATUS_IDLE;
        }

        public static HRESULT CfConnectSyncRoot(string SyncRootPath, CF_CALLBACK_REGISTRATION[] CallbackTable, IntPtr CallbackContext, CF_CONNECT_FLAGS ConnectFlags, out CF_CONNECTION_KEY ConnectionKey)
        {
            ConnectionKey = default;
            if (!Directory.Exists(SyncRootPath))
                return NotUnderSyncRoot;
            lock (Gate)
            {
                var key = ++_lastKey;
                Connections[key] = new SyncRoot { Path = Full(SyncRootPath), Callbacks = CallbackTable.TakeWhile(c => c.Type != CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_NONE).ToArray() };
                ConnectionKey = new CF_CONNECTION_KEY { Internal = key };
            }
            return HRESULT.S_OK;
        }

        public static HRESULT CfDisconnectSyncRoot(CF_CONNECTION_KEY ConnectionKey)
        {
            lock (Gate)
                return Connections.Remove(ConnectionKey.Internal) ? HRESULT.S_OK : E_HANDLE;
        }

        public static HRESULT CfUpdateSyncProviderStatus(CF_CONNECTION_KEY ConnectionKey, CF_SYNC_PROVIDER_STATUS ProviderStatus)
        {
            lock (Gate)
            {
                if (!Connections.TryGetValue(ConnectionKey.Internal, out var root))
                    return E_HANDLE;
                root.Status = ProviderStatus;
                return HRESULT.S_OK;
            }
        }

        public static HRESULT CfReportProviderProgress(CF_CONNECTION_KEY ConnectionKey, CF_TRANSFER_KEY TransferKey, long ProviderProgressTotal, long ProviderProgressCompleted)
        {
            lock (Gate)
                return Connections.ContainsKey(ConnectionKey.Internal) && Transfers.ContainsKey(TransferKey.Internal) ? HRESULT.S_OK : E_HANDLE;
        }

        public static HRESULT CfCreatePlaceholders(string BaseDirectoryPath, CF_PLACEHOLDER_CREATE_INFO[] PlaceholderArray, uint PlaceholderCount, CF_CREATE_FLAGS CreateFlags, out uint EntriesProcessed)
        {
            EntriesProcessed = 0;
            HRESULT result = HRESULT.S_OK;
            for (var i = 0; i < PlaceholderCount; i++)
            {
                PlaceholderArray[i].Result = Create(BaseDirectoryPath, ref PlaceholderArray[i]);
                EntriesProcessed++;
                if (PlaceholderArray[i].Result.Failed)
                {
                    result = PlaceholderArray[i].Result;
                    if (CreateFlags.HasFlag(CF_CREATE_FLAGS.CF_CREATE_FLAG_STOP_ON_ERROR))
                        break;
                }
            }
            return result;
        }

        public static HRESULT CfConvertToPlaceholder(HFILE FileHandle, IntPtr FileIdentity, uint FileIdentityLength, CF_CONVERT_FLAGS ConvertFlags, out long ConvertUsn, IntPtr Overlapped)
        {
            ConvertUsn = 0;
            lock (Gate)
            {
                if (!TryGetPath(FileHandle, out var path))
                    return E_HANDLE;
                if (!Placeholders.TryGetValue(path, out var placeholder))
                    Placeholders[path] = placeholder = new Placeholder { FileId = ++_lastKey };
                placeholder.Identity = Copy(FileIdentity, FileIdentityLength);
                placeholder.InSync = ConvertFlags.HasFlag(CF_CONVERT_FLAGS.CF_CONVERT_FLAG_MARK_IN_SYNC);
                placeholder.Hydrated = !ConvertFlags.HasFlag(CF_CONVERT_FLAGS.CF_CONVERT_FLAG_DEHYDRATE);
                ConvertUsn = ++_usn;
            }
            return HRESULT.S_OK;
        }

        public static HRESULT CfRevertPlaceholder(HFILE FileHandle, CF_REVERT_FLAGS RevertFlags, IntPtr Overlapped)
        {
            lock (Gate)
            {
                if (!TryGetPath(FileHandle, out var path))
                    return E_HANDLE;
                return Placeholders.Remove(path) ? HRESULT.S_OK : NotACloudFile;
            }
        }

        public static HRESULT CfUpdatePlaceholder(HFILE FileHandle, in CF_FS_METADATA FsMetadata, IntPtr FileIdentity, uint FileIdentityLength, CF_FILE_RANGE[] DehydrateRangeArray, uint DehydrateRangeCount, CF_UPDATE_FLAGS UpdateFlags, ref long UpdateUsn, IntPtr Overlapped)
            => Update(FileHandle, FileIdentity, FileIdentityLength, DehydrateRangeCount, UpdateFlags, ref UpdateUsn);

        public static HRESULT CfUpdatePlaceholder(HFILE FileHandle, IntPtr FsMetadata, IntPtr FileIdentity, uint FileIdentityLength, CF_FILE_RANGE[] DehydrateRangeArray, uint DehydrateRangeCount, CF_UPDATE_FLAGS UpdateFlags, ref long UpdateUsn, IntPtr Overlapped)
            => Update(FileHandle, FileIdentity, FileIdentityLength, DehydrateRangeCount, UpdateFlags, ref UpdateUsn);

        public static HRESULT CfSetInSyncState(HFILE FileHandle, CF_IN_SYNC_STATE InSyncState, CF_SET_IN_SYNC_FLAGS InSyncFlags, ref long InSyncUsn)
        {
            lock (Gate)
            {
                if (!TryGetPlaceholder(FileHandle, out var placeholder, out var error))
                    return error;
                placeholder.InSync = InSyncState == CF_IN_SYNC_STATE.CF_IN_SYNC_STATE_IN_SYNC;
                InSyncUsn = ++_usn;
            }
            return HRESULT.S_OK;
        }

        public static HRESULT CfSetPinState(HFILE FileHandle, CF_PIN_STATE PinState, CF_SET_PIN_FLAGS PinFlags, IntPtr Overlapped)
        {
            lock (Gate)
            {
                if (!TryGetPlaceholder(FileHandle, out var placeholder, out var error))
                    return error;
                placeholder.PinState = PinState;
            }
            return HRESULT.S_OK;
        }

        /// <summary>Raises FETCH_DATA on the sync root's connection for a placeholder whose data is not on disk.</summary>
        public static HRESULT CfHydratePlaceholder(HFILE FileHandle, long StartingOffset, long Length, CF_HYDRATE_FLAGS HydrateFlags, IntPtr Overlapped)
        {
            string path;
            SyncRoot root;
            Placeholder placeholder;
            long transferKey, connectionKey;
            lock (Gate)
            {
                if (!TryGetPlaceholder(FileHandle, out placeholder, out var error))
                    return error;
                TryGetPath(FileHandle, out path);
                if (placeholder.Hydrated)
                    return HRESULT.S_OK;
                connectionKey = Connections.FirstOrDefault(r => path.StartsWith(r.Value.Path + Path.DirectorySeparatorChar, StringComparison.Ordinal)).Key;
                if (!Connections.TryGetValue(connectionKey, out root))
                    return NotUnderSyncRoot;
                transferKey = ++_lastKey;
                Transfers[transferKey] = path;
            }

            var fetch = root.Callbacks.FirstOrDefault(c => c.Type == CF_CALLBACK_TYPE.CF_CALLBACK_TYPE_FETCH_DATA).Callback;
            if (fetch == null)
                return NotUnderSyncRoot;
            var identity = GCHandle.Alloc(placeholder.Identity, GCHandleType.Pinned);
            try
            {
                var volume = Path.GetPathRoot(path) ?? string.Empty;
                var info = new CF_CALLBACK_INFO
                {
                    ConnectionKey = new CF_CONNECTION_KEY { Internal = connectionKey },
                    VolumeDosName = volume.TrimEnd(Path.DirectorySeparatorChar),
                    NormalizedPath = Path.DirectorySeparatorChar + path.Substring(volume.Length),
                    FileId = placeholder.FileId,
                    FileSize = placeholder.Size >= 0 ? placeholder.Size : new FileInfo(path).Length,
                    FileIdentity = identity.AddrOfPinnedObject(),
                    FileIdentityLength = (uint)placeholder.Identity.Length,
                    TransferKey = new CF_TRANSFER_KEY { Internal = transferKey },
                    RequestKey = transferKey,
                };
                var parameters = new CF_CALLBACK_PARAMETERS { FetchData = { RequiredFileOffset = StartingOffset, RequiredLength = Length } };
                fetch(info, parameters);
            }
            finally
            {
                identity.Free();
                lock (Gate)
                    Transfers.Remove(transferKey);
            }

            lock (Gate)
                return placeholder.Hydrated ? HRESULT.S_OK : unchecked((int)0x8007016A);
        }

        /// <summary>Carries out an operation that a callback answers: writes transferred data, creates transferred placeholders, acknowledges deletes and renames.</summary>
        public static HRESULT CfExecute(in CF_OPERATION_INFO OpInfo, ref CF_OPERATION_PARAMETERS OpParams)
        {
            string path;
            lock (Gate)
            {
                if (!Connections.ContainsKey(OpInfo.ConnectionKey.Internal))
                    return E_HANDLE;
                Transfers.TryGetValue(OpInfo.TransferKey.Internal, out path);
            }

            switch (OpInfo.Type)
            {
                case CF_OPERATION_TYPE.CF_OPERATION_TYPE_TRANSFER_DATA:
                    var data = OpParams.TransferData;
                    if (path == null)
                        return E_HANDLE;
                    if (data.CompletionStatus.Failed)
                        return HRESULT.S_OK;
                    var bytes = new byte[data.Length];
                    Marshal.Copy(data.Buffer, bytes, 0, bytes.Length);
                    using (var stream = new FileStream(path, FileMode.Open, System.IO.FileAccess.Write, FileShare.ReadWrite))
                    {
                        stream.Position = data.Offset;
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    lock (Gate)
                        if (Placeholders.TryGetValue(path, out var placeholder))
                            placeholder.Hydrated = true;
                    return HRESULT.S_OK;
                case CF_OPERATION_TYPE.CF_OPERATION_TYPE_TRANSFER_PLACEHOLDERS:
                    var transfer = OpParams.TransferPlaceholders;
                    if (transfer.CompletionStatus.Failed || transfer.PlaceholderCount == 0)
                        return HRESULT.S_OK;
                    if (path == null)
                        return E_HANDLE;
                    var size = Marshal.SizeOf<CF_PLACEHOLDER_CREATE_INFO>();
                    var infos = Enumerable.Range(0, (int)transfer.PlaceholderCount)
                        .Select(i => Marshal.PtrToStructure<CF_PLACEHOLDER_CREATE_INFO>(transfer.PlaceholderArray + i * size)).ToArray();
                    var result = CfCreatePlaceholders(path, infos, (uint)infos.Length, CF_CREATE_FLAGS.CF_CREATE_FLAG_NONE, out var processed);
                    OpParams.TransferPlaceholders.EntriesProcessed = processed;
                    return result;
                case CF_OPERATION_TYPE.CF_OPERATION_TYPE_ACK_DELETE:
                case CF_OPERATION_TYPE.CF_OPERATION_TYPE_ACK_RENAME:
                    return HRESULT.S_OK;
                default:
                    return unchecked((int)0x80070057);
            }
        }

        public static HRESULT CfOpenFileWithOplock(string FilePath, CF_OPEN_FILE_FLAGS Flags, out SafeHCFFILE ProtectedHandle)
        {
            ProtectedHandle = new SafeHCFFILE(IntPtr.Zero, false);
            var path = Full(FilePath);
            if (!File.Exists(path) && !Directory.Exists(path))
                return unchecked((int)0x80070002);
            lock (Gate)
            {
                if (ExclusivelyOpen.Contains(path) || (Flags.HasFlag(CF_OPEN_FILE_FLAGS.CF_OPEN_FILE_FLAG_EXCLUSIVE) && Handles.ContainsValue(path)))
                    return SharingViolation;
                if (Flags.HasFlag(CF_OPEN_FILE_FLAGS.CF_OPEN_FILE_FLAG_EXCLUSIVE))
                    ExclusivelyOpen.Add(path);
                var key = ++_lastKey;
                Handles[key] = path;
                ProtectedHandle = new SafeHCFFILE(new IntPtr(key));
            }
            return HRESULT.S_OK;
        }

        public static void CfCloseHandle(HCFFILE FileHandle)
        {
            lock (Gate)
            {
                var key = (long)(IntPtr)FileHandle;
                if (Handles.TryGetValue(key, out var path))
                {
                    Handles.Remove(key);
                    if (!Handles.ContainsValue(path))
                        ExclusivelyOpen.Remove(path);
                }
            }
        }

        public static bool CfReferenceProtectedHandle(HCFFILE ProtectedHandle)
        {
            lock (Gate)
                return Handles.ContainsKey((long)(IntPtr)ProtectedHandle);
        }

        public static void CfReleaseProtectedHandle(HCFFILE ProtectedHandle)
        {
        }

        public static HFILE CfGetWin32HandleFromProtectedHandle(HCFFILE ProtectedHandle) => new HFILE((IntPtr)ProtectedHandle);

        public static HRESULT CfGetTransferKey(HFILE FileHandle, out CF_TRANSFER_KEY TransferKey)
        {
            TransferKey = default;
            lock (Gate)
            {
                if (!TryGetPlaceholder(FileHandle, out _, out var error))
                    return error;
                TryGetPath(FileHandle, out var path);
                var key = ++_lastKey;
                Transfers[key] = path;
                TransferKey = new CF_TRANSFER_KEY { Internal = key };
            }
            return HRESULT.S_OK;
        }

        public static void CfReleaseTransferKey(HFILE FileHandle, in CF_TRANSFER_KEY TransferKey)
        {
            lock (Gate)
                Transfers.Remove(TransferKey.Internal);
        }

        /// <summary>Reads <see cref="CF_PLACEHOLDER_BASIC_INFO"/> or <see cref="CF_PLACEHOLDER_STANDARD_INFO"/> of a placeholder; throws for any other file.</summary>
        public static T CfGetPlaceholderInfo<T>(HFILE FileHandle) where T : struct
        {
            Placeholder placeholder;
            string path;
            long rootId;
            lock (Gate)
            {
                if (!TryGetPlaceholder(FileHandle, out placeholder, out var error))
                    throw Marshal.GetExceptionForHR((int)error);
                TryGetPath(FileHandle, out path);
                rootId = Connections.Values.Any(r => path.StartsWith(r.Path + Path.DirectorySeparatorChar, StringComparison.Ordinal)) ? 1L : 0L;
            }

            var inSync = placeholder.InSync ? CF_IN_SYNC_STATE.CF_IN_SYNC_STATE_IN_SYNC : CF_IN_SYNC_STATE.CF_IN_SYNC_STATE_NOT_IN_SYNC;
            object info;
            if (typeof(T) == typeof(CF_PLACEHOLDER_BASIC_INFO))
                info = new CF_PLACEHOLDER_BASIC_INFO { PinState = placeholder.PinState, InSyncState = inSync, FileId = placeholder.FileId, SyncRootFileId = rootId, FileIdentityLength = (uint)placeholder.Identity.Length, FileIdentity = placeholder.Identity };
            else if (typeof(T) == typeof(CF_PLACEHOLDER_STANDARD_INFO))
            {
                var onDisk = placeholder.Hydrated && File.Exists(path) ? new FileInfo(path).Length : 0;
                info = new CF_PLACEHOLDER_STANDARD_INFO { OnDiskDataSize = onDisk, ValidatedDataSize = placeholder.InSync ? onDisk : 0, ModifiedDataSize = placeholder.InSync ? 0 : onDisk, PinState = placeholder.PinState, InSyncState = inSync, FileId = placeholder.FileId, SyncRootFileId = rootId, FileIdentityLength = (uint)placeholder.Identity.Length, FileIdentity = placeholder.Identity };
            }
            else
                throw new ArgumentException($"{typeof(T).Name} is not a placeholder information class.");
            return (T)info;
        }

        /// <summary>The state that a FILE_ATTRIBUTE_TAG_INFO shows: a placeholder carries the cloud reparse tag.</summary>
        public static CF_PLACEHOLDER_STATE CfGetPlaceholderStateFromFileInfo(IntPtr InfoBuffer, FILE_INFO_BY_HANDLE_CLASS InfoClass)
        {
            if (InfoClass != FILE_INFO_BY_HANDLE_CLASS.FileAttributeTagInfo || InfoBuffer == IntPtr.Zero)
                return CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_INVALID;
            var info = Marshal.PtrToStructure<FILE_ATTRIBUTE_TAG_INFO>(InfoBuffer);
            return StateOf((FileAttributes)info.FileAttributes, info.ReparseTag);
        }

        public static CF_PLACEHOLDER_STATE CfGetPlaceholderStateFromFindData(in WIN32_FIND_DATA FindData)
            => StateOf(FindData.dwFileAttributes, unchecked((uint)FindData.dwReserved0));

        private static CF_PLACEHOLDER_STATE StateOf(FileAttributes attributes, uint reparseTag)
        {
            if (!attributes.HasFlag(FileAttributes.ReparsePoint) || (reparseTag & 0xFFFF0FFF) != ReparseTagCloud)
                return CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_NO_STATES;
            var state = CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PLACEHOLDER;
            if (attributes.HasFlag(FileAttributes.Offline) || ((uint)attributes & 0x400000) != 0)
                state |= CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PARTIAL;
            return state;
        }

        private static HRESULT Create(string baseDirectory, ref CF_PLACEHOLDER_CREATE_INFO info)
        {
            var path = Full(Path.Combine(baseDirectory, info.RelativeFileName));
            var isDirectory = info.FsMetadata.BasicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY);
            if (File.Exists(path) || Directory.Exists(path))
                return AlreadyExists;
            if (isDirectory)
                Directory.CreateDirectory(path);
            else
                File.Create(path).Dispose();
            lock (Gate)
                Placeholders[path] = new Placeholder
                {
                    Identity = Copy(info.FileIdentity, info.FileIdentityLength),
                    InSync = info.Flags.HasFlag(CF_PLACEHOLDER_CREATE_FLAGS.CF_PLACEHOLDER_CREATE_FLAG_MARK_IN_SYNC),
                    Hydrated = isDirectory || info.FsMetadata.FileSize == 0,
                    FileId = ++_lastKey,
                    Size = info.FsMetadata.FileSize,
                };
            info.CreateUsn = ++_usn;
            return HRESULT.S_OK;
        }

        private static HRESULT Update(HFILE fileHandle, IntPtr identity, uint identityLength, uint dehydrateRangeCount, CF_UPDATE_FLAGS flags, ref long usn)
        {
            lock (Gate)
            {
                if (!TryGetPlaceholder(fileHandle, out var placeholder, out var error))
                    return error;
                if (identity != IntPtr.Zero)
                    placeholder.Identity = Copy(identity, identityLength);
                if (flags.HasFlag(CF_UPDATE_FLAGS.CF_UPDATE_FLAG_REMOVE_FILE_IDENTITY))
                    placeholder.Identity = new byte[0];
                if (flags.HasFlag(CF_UPDATE_FLAGS.CF_UPDATE_FLAG_MARK_IN_SYNC))
                    placeholder.InSync = true;
                if (flags.HasFlag(CF_UPDATE_FLAGS.CF_UPDATE_FLAG_CLEAR_IN_SYNC))
                    placeholder.InSync = false;
                if (flags.HasFlag(CF_UPDATE_FLAGS.CF_UPDATE_FLAG_DEHYDRATE) && dehydrateRangeCount > 0)
                    placeholder.Hydrated = false;
                usn = ++_usn;
            }
            return HRESULT.S_OK;
        }

        private static bool TryGetPath(HFILE fileHandle, out string path) => Handles.TryGetValue((long)(IntPtr)fileHandle, out path);

        private static bool TryGetPlaceholder(HFILE fileHandle, out Placeholder placeholder, out HRESULT error)
        {
            placeholder = null;
            error = E_HANDLE;
            if (!TryGetPath(fileHandle, out var path))
                return false;
            error = NotACloudFile;
            return Placeholders.TryGetValue(path, out placeholder);
        }

        private static byte[] Copy(IntPtr data, uint length)
        {
            var bytes = new byte[data == IntPtr.Zero ? 0 : length];
            if (bytes.Length > 0)
                Marshal.Copy(data, bytes, 0, bytes.Length);
            return bytes;
        }

        private static string Full(string path) => Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
    }
}

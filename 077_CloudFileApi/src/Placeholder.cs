/*
 * Wraps one file or folder on disk that is, or can become, a Windows cloud-files placeholder, and
 * exposes update, hydrate and dehydrate, pin, in-sync, identity, convert and revert, delete and
 * move operations. Every operation works through the CFHandle a subclass supplies and the injected
 * cloud filter API, and most first read the item's attributes by handle to decide whether it is a
 * file or a folder. After a successful change, an operation queues a shell changed, deleted or
 * renamed notification so views of the item refresh. Disposal releases the subclass's reference
 * once and raises Disposed with the path and whether this instance converted the item. Path is
 * mutable: Move rewrites it, so later calls and ExtendedPath act on the new location.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using CloudFileApi.ExtensionMethods;
using CloudFileApi.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Vanara.Extensions;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;
using static Vanara.PInvoke.Kernel32;
using ExceptionUtils = Melvitia.Common.Utilities.Exceptions.ExceptionUtils;

namespace CloudFileApi
{
    /// <summary>
    /// Subclasses supply the handle (CFHandle), the way that handle is released (DisposeReference)
    /// and the asynchronous hydrate and dehydrate operations; everything else is built on those
    /// here.
    /// </summary>
    internal abstract class Placeholder : IPlaceholder
    {
        /// <summary>
        /// SetInSync compares the raw result of the in-sync call against this value and returns
        /// false instead of throwing, so a plain file is reported as not handled rather than as an
        /// error.
        /// </summary>
        private const int NotACloudFileHResult = unchecked((int)0x80070178);

        public event Action<IPlaceholder.IDisposedEventArgs>? Disposed;
        /// <summary>
        /// Guards Dispose so DisposeReference and the Disposed event run at most once per instance.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Becomes true only after ConvertToPlaceholder succeeds, and is reported to Disposed
        /// listeners so they can tell whether this instance turned the item into a placeholder.
        /// </summary>
        private bool _wasConvertedToPlaceholder;
        /// <summary>
        /// Single source for every collaborator below; the properties only forward to it, so
        /// swapping the dependencies object swaps all of them together.
        /// </summary>
        private readonly IPlaceholderDependencies _placeholderDependencies;

        protected ILogger Logger { get; }

        protected ICloudFilterApi CloudFilterApi => _placeholderDependencies.CloudFilterApi;
        private IShellNotifyQueue ShellNotifyQueue => _placeholderDependencies.ShellNotifyQueue;
        private IKernel32 Kernel32 => _placeholderDependencies.Kernel32;
        private IPlaceholderBuilderFactory PlaceholderBuilderFactory => _placeholderDependencies.PlaceholderBuilderFactory;
        private IFileSystemIgnoreTriggeredEvents FileSystem => _placeholderDependencies.FileSystem;
        protected IFileSystemUtils FileSystemUtils => _placeholderDependencies.FileSystemUtils;
        public string Path { get; internal set; }

        /// <summary>
        /// Adds the long-path prefix unless Path already starts with it, compared ordinally; for
        /// example C:\a\b becomes \\?\C:\a\b, and \\?\C:\a\b is returned unchanged. Delete and Move
        /// pass this form to the file system so paths past the normal length limit still resolve.
        /// </summary>
        internal string ExtendedPath => Path.StartsWith(@"\\?\", StringComparison.Ordinal) ? Path : @"\\?\" + Path;

        internal Placeholder(string path, IPlaceholderDependencies dependencies, ILogger logger)
        {
            Check.IsNotNull(path, nameof(path));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(dependencies, nameof(dependencies));

            Path = path;
            _placeholderDependencies = dependencies;
            Logger = logger;
        }

        /// <summary>
        /// Open handle to the item that every cloud filter call in this class uses; how it is
        /// obtained and closed is left to the subclass.
        /// </summary>
        internal abstract HFILE CFHandle { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only on an explicit Dispose; the flag is set before DisposeReference, so if that
        /// call throws, a second Dispose does nothing and Disposed is never raised.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || _disposed)
            {
                return;
            }

            _disposed = true;
            DisposeReference();
            FireDisposedEvent();
        }

        protected abstract void DisposeReference();

        /// <summary>
        /// Captures the current Path, which Move may have changed since construction, together with
        /// the conversion flag.
        /// </summary>
        private void FireDisposedEvent()
        {
            var args = new DisposedEventArgs(_wasConvertedToPlaceholder, Path);
            Disposed?.Invoke(args);
        }

        private sealed class DisposedEventArgs : IPlaceholder.IDisposedEventArgs
        {
            public bool WasConvertedToPlaceholder { get; }
            public string Path { get; }

            public DisposedEventArgs(bool wasConvertedToPlaceholder, string path)
            {
                Check.IsNotNull(path, nameof(path));

                WasConvertedToPlaceholder = wasConvertedToPlaceholder;
                Path = path;
            }
        }

        /// <summary>
        /// Gives callers a raw Win32 handle that stays valid until Dispose; the Get*Info helpers
        /// hold one only for the length of a single query.
        /// </summary>
        public interface IWin32HandleDisposer : IDisposable
        {
            HFILE Handle { get; }
        }

        /// <summary>
        /// Two modes: wrapping an existing handle, where Dispose releases nothing, or wrapping a
        /// protected handle, where the reference taken in the constructor is released on Dispose.
        /// </summary>
        internal sealed class Win32HandleDisposer : IWin32HandleDisposer
        {
            public HFILE Handle { get; }
            private readonly ActionDisposer? _actionDisposer;

            public Win32HandleDisposer(HFILE hFile)
            {
                Handle = hFile;
            }

            /// <summary>
            /// The reference is taken before the Win32 handle is read, so the handle stays valid
            /// until _actionDisposer releases the reference in Dispose.
            /// </summary>
            public Win32HandleDisposer(ICloudFilterApi cloudFilterApi, SafeHCFFILE safeOplockHandle)
            {
                cloudFilterApi.ReferenceProtectedHandle(safeOplockHandle);
                Handle = cloudFilterApi.GetWin32HandleFromProtectedHandle(safeOplockHandle);
                _actionDisposer = new ActionDisposer(() => { cloudFilterApi.ReleaseProtectedHandle(safeOplockHandle); }, true);
            }


            public void Dispose()
            {
                _actionDisposer?.Dispose();
            }
        }

        /// <summary>
        /// Default form hands out CFHandle directly with nothing to release; a virtual method, so a
        /// subclass can hand out a different handle.
        /// </summary>
        internal virtual IWin32HandleDisposer UsingWin32Handle()
        {
            return new Win32HandleDisposer(CFHandle);
        }

        /// <summary>
        /// Reads the attribute flags used to tell files from folders and to see pinned, unpinned
        /// and offline state. Failures other than known programming errors are wrapped in
        /// CloudFileApiException, so callers handle one exception type.
        /// </summary>
        private FILE_ATTRIBUTE_TAG_INFO GetFileAttributeTagInfo()
        {
            try
            {
                using var lockDisposer = UsingWin32Handle();
                return Kernel32.GetFileInformationByHandleEx<FILE_ATTRIBUTE_TAG_INFO>(lockDisposer.Handle, FILE_INFO_BY_HANDLE_CLASS.FileAttributeTagInfo);
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                throw new CloudFileApiException("GetFileInformationByHandleEx<FILE_ATTRIBUTE_TAG_INFO> failed", e);
            }
        }

        /// <summary>
        /// Same pattern as the tag query, returning timestamps and attributes;
        /// ConvertToPlaceholder, SetIdentity, SetInSync, RevertPlaceholder, Delete and Move rely on
        /// it.
        /// </summary>
        private FILE_BASIC_INFO GetFileBasicInfo()
        {
            try
            {
                using var lockDisposer = UsingWin32Handle();
                return Vanara.PInvoke.Kernel32.GetFileInformationByHandleEx<FILE_BASIC_INFO>(lockDisposer.Handle, FILE_INFO_BY_HANDLE_CLASS.FileBasicInfo);
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                throw new CloudFileApiException("GetFileInformationByHandleEx<FILE_BASIC_INFO> failed", e);
            }
        }

        /// <summary>
        /// Supplies the file name that ConvertToPlaceholder puts into the placeholder metadata.
        /// </summary>
        private FILE_NAME_INFO GetFileNameInfo()
        {
            try
            {
                using var lockDisposer = UsingWin32Handle();
                return Vanara.PInvoke.Kernel32.GetFileInformationByHandleEx<FILE_NAME_INFO>(lockDisposer.Handle, FILE_INFO_BY_HANDLE_CLASS.FileNameInfo);
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                throw new CloudFileApiException("GetFileInformationByHandleEx<FILE_NAME_INFO> failed", e);
            }
        }

        /// <summary>
        /// Supplies EndOfFile, which ConvertToPlaceholder uses as the file length.
        /// </summary>
        private FILE_STANDARD_INFO GetFileStandardInfo()
        {
            try
            {
                using var lockDisposer = UsingWin32Handle();
                return Vanara.PInvoke.Kernel32.GetFileInformationByHandleEx<FILE_STANDARD_INFO>(lockDisposer.Handle, FILE_INFO_BY_HANDLE_CLASS.FileStandardInfo);
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                throw new CloudFileApiException("GetFileInformationByHandleEx<FILE_STANDARD_INFO> failed", e);
            }
        }

        /// <summary>
        /// Folders are sent to UpdateFolderPlaceholder; files get either a metadata-only update
        /// marked in sync or, when ContentChanged is set, a full dehydration followed, when
        /// allowed, by a background rehydration. The returned task is that rehydration, or an
        /// already completed task.
        /// </summary>
        public Task UpdatePlaceholder(IPlaceholderMetadata info, UpdatePlaceholderOptions options)
        {
            var tagInfo = GetFileAttributeTagInfo();

            // The folder check comes before the metadata type check, so a folder is handled by the
            // folder path whatever metadata was passed.
            if (tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY))
            {
                UpdateFolderPlaceholder(info, tagInfo);
                return Task.CompletedTask;
            }

            if (info is not IPlaceholderMetadata.IFile)
            {
                throw new InvalidOperationException("PlaceholderMetadata was not for a file");
            }

            var modifiedContent = options.IsFlagSet(UpdatePlaceholderOptions.ContentChanged);
            var isOffline = tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_OFFLINE);
            // Rehydration after dehydrating is skipped for offline items, unpinned items and when
            // SkipRehydrate is set. Example: ContentChanged set, attributes PINNED, no
            // SkipRehydrate gives true; the same case with UNPINNED gives false.
            var doDehydrate = modifiedContent &&
                              !isOffline &&
                              !tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_UNPINNED) &&
                              !options.IsFlagSet(UpdatePlaceholderOptions.SkipRehydrate);

            using var builder = PlaceholderBuilderFactory.CreatePlaceholderBuilder();
            // The false argument is passed to the builder here and in the folder update;
            // ConvertToPlaceholder calls the builder without it.
            var createInfo = builder.GenerateNativePlaceholderCreateInfo(info, tagInfo.FileAttributes, false);

            var usn = 0L;
            var updateFlags = (CF_UPDATE_FLAGS)0;
            // Stays null unless content changed, and its length (0 when null) is passed as the
            // range count below.
            CF_FILE_RANGE[]? dehydratedRanges = null;
            if (options.IsFlagSet(UpdatePlaceholderOptions.SyncCheck))
            {
                updateFlags |= CF_UPDATE_FLAGS.CF_UPDATE_FLAG_VERIFY_IN_SYNC;
            }

            if (modifiedContent)
            {
                updateFlags |= CF_UPDATE_FLAGS.CF_UPDATE_FLAG_DEHYDRATE;

                // Offset 0 and length -1 cover the whole file, so all cached content is dropped.
                dehydratedRanges = new[] { new CF_FILE_RANGE { StartingOffset = 0, Length = -1 } };

                // Runs before the main update and shares usn by reference, so the main call starts
                // from the usn this earlier update returned.
                UpdateIfPinned(tagInfo, createInfo, ref usn);
            }
            else
            {
                // Without changed content the placeholder keeps its data and is only marked in
                // sync with the new metadata.
                updateFlags |= CF_UPDATE_FLAGS.CF_UPDATE_FLAG_MARK_IN_SYNC;
            }

            var result = CloudFilterApi.UpdatePlaceholder(Path,
                                                          CFHandle,
                                                          createInfo.FsMetadata,
                                                          createInfo.FileIdentity,
                                                          createInfo.FileIdentityLength,
                                                          dehydratedRanges,
                                                          (uint)(dehydratedRanges?.Length ?? 0),
                                                          updateFlags,
                                                          ref usn);

            // Throws before any rehydration starts or notification is queued, so a failed update
            // leaves no background work behind.
            result.CfapiThrowIfFailed($"Could not update the placeholder for {Path}");

            // CancellationToken.None means rehydration cannot be cancelled from here;
            // CloudFileApiException failures inside it are swallowed.
            var rehydrationTask = doDehydrate ? HydratePlaceholderIgnoreCloudFileApiExceptionsAsync(CancellationToken.None) : Task.CompletedTask;

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(ShellItemType.File, Path));
            
            return rehydrationTask;
        }

        /// <summary>
        /// Folder updates always verify and mark in sync, set on-demand population on or off from
        /// the metadata, and pass no ranges, so nothing is dehydrated.
        /// </summary>
        private void UpdateFolderPlaceholder(IPlaceholderMetadata info, FILE_ATTRIBUTE_TAG_INFO tagInfo)
        {
            using var builder = PlaceholderBuilderFactory.CreatePlaceholderBuilder();

            var updateFlags = CF_UPDATE_FLAGS.CF_UPDATE_FLAG_VERIFY_IN_SYNC;


            // Thrown after the builder is created; the using declaration still disposes the
            // builder on this path.
            if (info is not IPlaceholderMetadata.IDirectory folderMetadata)
            {
                throw new ArgumentException("PlaceholderMetadata was not for a folder");
            }

            var createInfo = builder.GenerateNativePlaceholderCreateInfo(info, tagInfo.FileAttributes, false);

            updateFlags |= CF_UPDATE_FLAGS.CF_UPDATE_FLAG_MARK_IN_SYNC;
            // One of the two population flags is always set, so each update states the population
            // mode explicitly rather than leaving it unchanged.
            if (folderMetadata.OnDemandPopulation)
            {
                updateFlags |= CF_UPDATE_FLAGS.CF_UPDATE_FLAG_ENABLE_ON_DEMAND_POPULATION;
            }
            else
            {
                updateFlags |= CF_UPDATE_FLAGS.CF_UPDATE_FLAG_DISABLE_ON_DEMAND_POPULATION;
            }

            var usn = 0L;

            var result = CloudFilterApi.UpdatePlaceholder(Path,
                                                          CFHandle,
                                                          createInfo.FsMetadata,
                                                          createInfo.FileIdentity,
                                                          createInfo.FileIdentityLength,
                                                          null,
                                                          0,
                                                          updateFlags,
                                                          ref usn);

            result.CfapiThrowIfFailed($"Could not update the placeholder for {Path}");

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(ShellItemType.Folder, Path));
        }

        /// <summary>
        /// Dehydrates the whole file (offset 0, length -1) without touching metadata or identity,
        /// which are passed as zero pointers. With a zero overlapped pointer the call completes
        /// before returning; a non-zero one lets a subclass run it asynchronously and read the
        /// HRESULT itself.
        /// </summary>
        protected HRESULT DehydratePlaceholder(IntPtr nativeOverlapped)
        {
            var dehydrateRange = new CF_FILE_RANGE { StartingOffset = 0, Length = -1 };
            var usn = 0L;
            var ranges = new[] { dehydrateRange };
            return CloudFilterApi.UpdatePlaceholder(Path,
                                                    CFHandle,
                                                    IntPtr.Zero,
                                                    IntPtr.Zero,
                                                    0,
                                                    ranges,
                                                    (uint)ranges.Length,
                                                    CF_UPDATE_FLAGS.CF_UPDATE_FLAG_DEHYDRATE,
                                                    ref usn,
                                                    nativeOverlapped);
        }

        /// <summary>
        /// Blocking form: the zero overlapped pointer makes the call complete before the result is
        /// checked, and the shell notification is queued only on success.
        /// </summary>
        protected void DehydratePlaceholderSynchronous()
        {
            DehydratePlaceholder(IntPtr.Zero).CfapiThrowIfFailed($"Failed to dehydrate the placeholder at {Path}.");

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(ShellItemType.File, Path));
        }

        public abstract Task DehydratePlaceholderAsync(CancellationToken ct);

        /// <summary>
        /// Requests the range from offset 0 with length -1, i.e. the whole file, with no special
        /// flags; like the dehydrate helper, the overlapped pointer selects blocking or
        /// asynchronous completion.
        /// </summary>
        protected HRESULT HydratePlaceholder(IntPtr nativeOverlapped)
        {
            return CloudFilterApi.HydratePlaceholder(Path,
                                                     CFHandle,
                                                     0,
                                                     -1,
                                                     CF_HYDRATE_FLAGS.CF_HYDRATE_FLAG_NONE,
                                                     nativeOverlapped);
        }

        /// <summary>
        /// Throws on failure before the shell notification, so the shell hears only about
        /// successful hydrations.
        /// </summary>
        protected void HydratePlaceholderSynchronous()
        {
            HydratePlaceholder(IntPtr.Zero).CfapiThrowIfFailed($"Failed to hydrate the placeholder at {Path}.");

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(ShellItemType.File, Path));
        }

        /// <summary>
        /// Used only for the rehydration after a content update; only CloudFileApiException is
        /// swallowed, any other exception still faults the returned task.
        /// </summary>
        private async Task HydratePlaceholderIgnoreCloudFileApiExceptionsAsync(CancellationToken ct)
        {
            try
            {
                await HydratePlaceholderAsync(ct).ConfigureAwait(false);
            }
            catch (CloudFileApiException)
            {
                // ignore
            }
        }

        public abstract Task HydratePlaceholderAsync(CancellationToken ct);


        /// <summary>
        /// Replaces only the identity blob: metadata and ranges are absent and no flags are set.
        /// The bytes are copied to task memory, which the using block frees right after the call.
        /// </summary>
        public void SetIdentity(IPlaceholderIdentity placeholderIdentity)
        {
            var builder = placeholderIdentity.ToByteArray();
            using (var ptr = new SafeCoTaskMemHandle(builder))
            {
                var usn = 0L;

                CloudFilterApi.UpdatePlaceholder(Path, CFHandle, IntPtr.Zero, ptr.DangerousGetHandle(), (uint)builder.Length,
                                                 null, 0, (CF_UPDATE_FLAGS)0, ref usn).CfapiThrowIfFailed($"Could not update the placeholder identity for {Path}");
            }

            // Attributes are read after the update only to pick the file or folder notification
            // type.
            var fileBasicInfo = this.GetFileBasicInfo();

            var shellItemType = fileBasicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY) ? ShellItemType.Folder : ShellItemType.File;

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(shellItemType, Path));
        }

        /// <summary>
        /// Combines the volume serial number and file id from the file system with the identity
        /// bytes stored in the placeholder. Any failure that is not a known programming error
        /// yields false with identity set to null, including items that are not placeholders.
        /// </summary>
        public bool TryGetFileIdentity(out FileIdentity? identity)
        {
            try
            {
                var fileIdInfo = GetFileIdInfo();

                byte[] placeholderIdentity = null!;
                placeholderIdentity = CloudFilterApi.GetPlaceholderInfo<CF_PLACEHOLDER_BASIC_INFO>(CFHandle).FileIdentity;

                identity = new FileIdentity(fileIdInfo.VolumeSerialNumber, fileIdInfo.FileId.Identifier,
                                 new PlaceholderIdentity(placeholderIdentity));

                return true;
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                identity = null;
                return false;
            }
        }

        private FILE_ID_INFO GetFileIdInfo()
        {
            try
            {
                using var lockDisposer = UsingWin32Handle();
                return Vanara.PInvoke.Kernel32.GetFileInformationByHandleEx<FILE_ID_INFO>(lockDisposer.Handle, FILE_INFO_BY_HANDLE_CLASS.FileIdInfo);
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                throw new CloudFileApiException("GetFileInformationByHandleEx<FILE_ID_INFO> failed", e);
            }
        }

        /// <summary>
        /// Returns false without throwing or notifying when the item is not a cloud file; other
        /// failures throw; success queues a shell notification and returns true.
        /// </summary>
        public bool SetInSync(bool inSync)
        {
            // Receives the usn from the call; the value is not read afterwards.
            var usn = 0L;
            var result = CloudFilterApi.SetInSyncState(Path, CFHandle, inSync ? CF_IN_SYNC_STATE.CF_IN_SYNC_STATE_IN_SYNC : CF_IN_SYNC_STATE.CF_IN_SYNC_STATE_NOT_IN_SYNC,
                                                       CF_SET_IN_SYNC_FLAGS.CF_SET_IN_SYNC_FLAG_NONE, ref usn);

            if (result == NotACloudFileHResult)
            {
                return false;
            }

            result.CfapiThrowIfFailed($"Could not mark the placeholder in sync at {Path}");

            var fileBasicInfo = this.GetFileBasicInfo();

            var shellItemType = fileBasicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY) ? ShellItemType.Folder : ShellItemType.File;

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(shellItemType, Path));
            
            return true;
        }

        /// <summary>
        /// Excluded, pinned, unpinned and unspecified each apply one pin state with no flags; only
        /// SetPinState also notifies the shell, and it notifies the parent folder rather than the
        /// item.
        /// </summary>
        public void SetPinStateToExcluded()
        {
            CloudFilterApi.SetPinState(CFHandle, CF_PIN_STATE.CF_PIN_STATE_EXCLUDED, CF_SET_PIN_FLAGS.CF_SET_PIN_FLAG_NONE)
                .CfapiThrowIfFailed("Could not set pin state to placeholder file at " + Path);
        }

        public void SetPinState()
        {
            CloudFilterApi.SetPinState(CFHandle, CF_PIN_STATE.CF_PIN_STATE_PINNED, CF_SET_PIN_FLAGS.CF_SET_PIN_FLAG_NONE)
                .CfapiThrowIfFailed("Could not set pin state to placeholder file at " + Path);

            NotifyParentFolderChanged();
        }

        public void SetUnpinnedState()
        {
            CloudFilterApi.SetPinState(CFHandle, CF_PIN_STATE.CF_PIN_STATE_UNPINNED, CF_SET_PIN_FLAGS.CF_SET_PIN_FLAG_NONE)
                .CfapiThrowIfFailed("Could not set unpinned state to placeholder file at " + Path);
        }

        public void RemovePinState()
        {
            CloudFilterApi.SetPinState(CFHandle, CF_PIN_STATE.CF_PIN_STATE_UNSPECIFIED, CF_SET_PIN_FLAGS.CF_SET_PIN_FLAG_NONE)
                .CfapiThrowIfFailed("Could not remove pin state to placeholder file at " + Path);
        }

        /// <summary>
        /// GetDirectoryName gives null or empty for a root path, so no folder notification is
        /// queued in that case.
        /// </summary>
        private void NotifyParentFolderChanged()
        {
            var parentFolderPath = global::System.IO.Path.GetDirectoryName(Path);

            if (!string.IsNullOrEmpty(parentFolderPath))
            {
                ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(ShellItemType.Folder, parentFolderPath));
            }
        }

        /// <summary>
        /// Maps the standard placeholder info into PlaceholderInfo, casting the native pin state
        /// straight to PinState, so the two enums must keep matching values. Any non-programming
        /// failure returns false with info null.
        /// </summary>
        public bool TryGetPlaceholderInfo([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out PlaceholderInfo? info)
        {
            try
            {
                var placeholder = CloudFilterApi.GetPlaceholderInfo<CF_PLACEHOLDER_STANDARD_INFO>(CFHandle);

                info = new PlaceholderInfo(
                    new PlaceholderIdentity(placeholder.FileIdentity),
                    placeholder.FileId,
                    placeholder.ModifiedDataSize,
                    placeholder.OnDiskDataSize,
                    (PinState)placeholder.PinState,
                    placeholder.PropertiesSize,
                    placeholder.SyncRootFileId,
                    placeholder.ValidatedDataSize);
                return true;
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                info = null;
                return false;
            }
        }

        /// <summary>
        /// Builds flags in two passes: pin, offline and directory bits from the file attributes,
        /// then placeholder, sync-root and in-sync bits from the state the cloud filter API derives
        /// from those same attributes. Example: a pinned, fully hydrated placeholder file gives
        /// Pinned, IsPlaceholder and FileAttributeRetrieved.
        /// </summary>
        public PlaceholderAttributes GetPlaceholderAttributes()
        {
            var placeholderAttributes = PlaceholderAttributes.None;
            var tagInfo = GetFileAttributeTagInfo();

            if (tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_PINNED))
            {
                placeholderAttributes |= PlaceholderAttributes.Pinned;
            }

            if (tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_UNPINNED))
            {
                placeholderAttributes |= PlaceholderAttributes.Unpinned;
            }

            if (tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_OFFLINE))
            {
                placeholderAttributes |= PlaceholderAttributes.Offline;
            }

            if (tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY))
            {
                placeholderAttributes |= PlaceholderAttributes.IsDirectory;
            }

            var placeholderState = default(CF_PLACEHOLDER_STATE);
            var tagIntPtr = IntPtr.Zero;
            try
            {
                // The API takes a pointer to the attribute structure, so the copy read earlier is
                // marshalled into unmanaged memory rather than queried again.
                tagIntPtr = Marshal.AllocHGlobal(Marshal.SizeOf<FILE_ATTRIBUTE_TAG_INFO>());
                Marshal.StructureToPtr(tagInfo, tagIntPtr, false);
                placeholderState = CloudFilterApi.GetPlaceholderStateFromFileInfo(tagIntPtr, FILE_INFO_BY_HANDLE_CLASS.FileAttributeTagInfo);
                // A value of -1 means the state could not be derived. The last error is thrown
                // when it is a failure; the following throw covers the case where the last error
                // reports success.
                if ((int)placeholderState == -1)
                {
                    ((HRESULT)Win32Error.GetLastError()).CfapiThrowIfFailed("Could not get the placeholder state from the fileinfo.");
                    throw new CloudFileApiException("Could not get the placeholder state from the fileinfo.", CloudFileApiExceptionType.Unknown);
                }

                if (placeholderState.HasFlag(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PLACEHOLDER))
                {
                    placeholderAttributes |= PlaceholderAttributes.IsPlaceholder;
                }

                if (placeholderState.HasFlag(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_SYNC_ROOT))
                {
                    placeholderAttributes |= PlaceholderAttributes.IsSyncRoot;
                }

                if (placeholderState.HasFlag(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_IN_SYNC))
                {
                    placeholderAttributes |= PlaceholderAttributes.InSync;
                }

                // Partial means a dehydrated file or a folder not yet populated; partially on disk
                // means a file only part hydrated.
                if (placeholderState.HasFlag(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PLACEHOLDER)
                    && !placeholderState.HasFlag(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PARTIAL)
                    && !placeholderState.HasFlag(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_PARTIALLY_ON_DISK))
                {
                    // Relies on IsDirectory having been set in the first pass to choose between
                    // the folder and file flag.
                    placeholderAttributes |= placeholderAttributes.HasFlag(PlaceholderAttributes.IsDirectory)
                        ? PlaceholderAttributes.FolderAttributeRetrieved
                        : PlaceholderAttributes.FileAttributeRetrieved;
                }
            }
            finally
            {
                // Runs even when allocation failed, leaving the pointer zero; freeing a zero
                // pointer with FreeHGlobal does nothing.
                Marshal.FreeHGlobal(tagIntPtr);
            }

            return placeholderAttributes;
        }

        /// <summary>
        /// Reads the item's current timestamps, name and, for files, length into placeholder
        /// metadata, then converts the item in place. Only the identity part of the built create
        /// info is passed to the convert call, and on-demand population applies only to folders.
        /// </summary>
        public void ConvertToPlaceholder(IPlaceholderIdentity identity, bool markInSync = true, bool onDemandPopulation = false)
        {
            using var builder = PlaceholderBuilderFactory.CreatePlaceholderBuilder();

            var basicInfo = GetFileBasicInfo();
            var fileNameInfo = this.GetFileNameInfo();
            PlaceholderMetadata metadata;

            // Assigned in both branches below; the default value only makes the variable
            // definitely assigned.
            var createInfo = default(CF_PLACEHOLDER_CREATE_INFO);

            var convertFlags = CF_CONVERT_FLAGS.CF_CONVERT_FLAG_NONE;

            if (markInSync)
            {
                convertFlags |= CF_CONVERT_FLAGS.CF_CONVERT_FLAG_MARK_IN_SYNC;
            }

            var shellItemType = ShellItemType.File;

            if (basicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY))
            {
                metadata = new PlaceholderMetadata.Directory(fileNameInfo.FileName)
                {
                    ChangeTime = basicInfo.ChangeTime.ToDateTimeOffset(),
                    CreationTime = basicInfo.CreationTime.ToDateTimeOffset(),
                    LastAccessTime = basicInfo.LastAccessTime.ToDateTimeOffset(),
                    LastWriteTime = basicInfo.LastWriteTime.ToDateTimeOffset(),
                    InSync = markInSync,
                    OnDemandPopulation = onDemandPopulation,
                    Identity = identity,
                };

                // This call and the file one below omit the third argument used in
                // UpdatePlaceholder, so the builder's default applies.
                createInfo = builder.GenerateNativePlaceholderCreateInfo(metadata, basicInfo.FileAttributes);

                shellItemType = ShellItemType.Folder;

                if (onDemandPopulation)
                {
                    convertFlags |= CF_CONVERT_FLAGS.CF_CONVERT_FLAG_ENABLE_ON_DEMAND_POPULATION;
                }
            }
            else
            {
                // https://docs.microsoft.com/en-us/windows/win32/fileio/base-file-systems

                var standardInfo = this.GetFileStandardInfo();

                // Length comes from EndOfFile, the logical file size.
                metadata = new PlaceholderMetadata.File(fileNameInfo.FileName)
                {
                    ChangeTime = basicInfo.ChangeTime.ToDateTimeOffset(),
                    CreationTime = basicInfo.CreationTime.ToDateTimeOffset(),
                    LastAccessTime = basicInfo.LastAccessTime.ToDateTimeOffset(),
                    LastWriteTime = basicInfo.LastWriteTime.ToDateTimeOffset(),
                    InSync = markInSync,
                    Identity = identity,
                    Length = standardInfo.EndOfFile
                };

                createInfo = builder.GenerateNativePlaceholderCreateInfo(metadata, basicInfo.FileAttributes);
            }

            var usn = 0L;

            // The out usn is not used afterwards; any failure throws before
            // _wasConvertedToPlaceholder is set, so Disposed reports false for a failed
            // conversion.
            CloudFilterApi.ConvertToPlaceholder(Path, CFHandle, createInfo.FileIdentity, createInfo.FileIdentityLength, convertFlags,
                                                out usn, IntPtr.Zero).CfapiThrowIfFailed("Could not convert the file into a placeholder for " + Path);

            _wasConvertedToPlaceholder = true;
            
            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(shellItemType, Path));
        }

        /// <summary>
        /// Turns the placeholder back into a regular file or folder with no flags; the attribute
        /// read after the revert only chooses the notification type.
        /// </summary>
        public void RevertPlaceholder()
        {
            CloudFilterApi.RevertPlaceholder(CFHandle, CF_REVERT_FLAGS.CF_REVERT_FLAG_NONE, IntPtr.Zero)
                .CfapiThrowIfFailed("Could not convert the placeholder into a file at " + Path);

            var fileBasicInfo = GetFileBasicInfo();

            var shellItemType = fileBasicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY) ? ShellItemType.Folder : ShellItemType.File;

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Changed(shellItemType, Path));

        }

        /// <summary>
        /// Clears the pin bits from the new attributes in a separate update that only verifies in
        /// sync, ahead of the dehydrating update. Example: attributes PINNED|ARCHIVE give pinStates
        /// PINNED, and the update carries only ARCHIVE; with neither pin bit set, no call is made.
        /// </summary>
        private void UpdateIfPinned(FILE_ATTRIBUTE_TAG_INFO tagInfo, CF_PLACEHOLDER_CREATE_INFO createInfo, ref long usn)
        {
            var pinStates = tagInfo.FileAttributes & (FileFlagsAndAttributes.FILE_ATTRIBUTE_PINNED | FileFlagsAndAttributes.FILE_ATTRIBUTE_UNPINNED);

            if (pinStates != 0)
            {
                // Only FileAttributes is copied into the basic info; the other fields of the new
                // structure keep their defaults.
                var fsMetadata = new CF_FS_METADATA
                {
                    BasicInfo = new FILE_BASIC_INFO { FileAttributes = createInfo.FsMetadata.BasicInfo.FileAttributes }
                };

                fsMetadata.BasicInfo.FileAttributes &= ~pinStates;

                CloudFilterApi.UpdatePlaceholder(Path,
                                                 CFHandle,
                                                 fsMetadata,
                                                 IntPtr.Zero,
                                                 0,
                                                 null,
                                                 0,
                                                 CF_UPDATE_FLAGS.CF_UPDATE_FLAG_VERIFY_IN_SYNC,
                                                 ref usn).CfapiThrowIfFailed($"Could not update the pinned placeholder for {Path}");
            }
        }

        /// <summary>
        /// Folders are deleted with or without their contents according to recursive; files may go
        /// to the recycle bin. sendToRecycleBin is ignored for folders and recursive is ignored for
        /// files.
        /// </summary>
        public void Delete(bool recursive = false, bool sendToRecycleBin = false)
        {
            // The shell item id is created before deletion, while the path still names an existing
            // item, so the Deleted notification can identify it afterwards.
            var pidl = Shell32.ILCreateFromPath(Path);
            var fileBasicInfo = GetFileBasicInfo();

            if (fileBasicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY))
            {
                if (!recursive)
                {
                    DeleteFolder();
                }
                else
                {
                    DeleteFolderRecursive();
                }

                ShellNotifyQueue.Enqueue(new IShellNotifyAction.Deleted(ShellItemType.Folder, Path, pidl));
            }
            else
            {
                DeleteFile(sendToRecycleBin);

                ShellNotifyQueue.Enqueue(new IShellNotifyAction.Deleted(ShellItemType.File, Path, pidl));
            }
            
        }

        private void DeleteFile(bool sendToRecycleBin)
        {
            // Long paths use the prefixed form and are deleted permanently, whatever
            // sendToRecycleBin says; shorter paths honour the recycle bin choice.
            if (CfapiLongPathHelper.IsLongPath(Path))
            {
                // permanently delete long path files for now
                FileSystem.FileSafeDelete(ExtendedPath, false);
            }
            else
            {
                FileSystem.FileSafeDelete(Path, sendToRecycleBin);
            }
        }

        /// <summary>
        /// A folder that is already gone counts as deleted; access and security errors become
        /// CloudFileApiException, and other exceptions propagate unchanged.
        /// </summary>
        private void DeleteFolder()
        {
            try
            {
                // recursive deletion should be handled upfront
                FileSystem.DirectoryDelete(ExtendedPath, false);
            }
            catch (DirectoryNotFoundException)
            {
                // already gone
            }
            catch (Exception e) when (e is UnauthorizedAccessException or System.Security.SecurityException)
            {
                throw new CloudFileApiException("Unauthorized access or other IO exception occurred", e);
            }
        }

        /// <summary>
        /// Failures are collected into failedItems rather than thrown one by one; if any item
        /// failed, one CloudFileApiException names the root path, and items already removed stay
        /// removed.
        /// </summary>
        private void DeleteFolderRecursive()
        {
            var failedItems = new HashSet<string>();

            FileSystem.DeleteDirectoryWithReadOnlyFiles(ExtendedPath,
                                                        recursive: true,
                                                        includeLongPath: false,
                                                        null,
                                                        null,
                                                        failedItems);

            if (failedItems.Any())
            {
                throw new CloudFileApiException("Unable to delete the recursive directory structure '" + Path + "'", CloudFileApiExceptionType.Unknown);
            }
        }

        /// <summary>
        /// Moves the item through the file system using prefixed paths on both sides, then reads
        /// attributes through the handle to choose the notification type. Path is updated last, so
        /// if the move throws, this instance still points at the old location.
        /// </summary>
        public void Move(string itemPath)
        {
            // The old shell item id must be captured before the move, while the old path still
            // exists.
            var oldPidl = Shell32.ILCreateFromPath(Path);

            FileSystem.KernelMoveFile(ExtendedPath, itemPath.GetExtendedPath());

            var fileBasicInfo = GetFileBasicInfo();

            var shellItemType = fileBasicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY) ? ShellItemType.Folder : ShellItemType.File;

            // The new id is created after the move, once the item exists at itemPath, and is
            // queued with the old one as a rename.
            var newPidl = Shell32.ILCreateFromPath(itemPath);

            ShellNotifyQueue.Enqueue(new IShellNotifyAction.Renamed(shellItemType, itemPath, newPidl, oldPidl));

            Path = itemPath;
        }
    }
}

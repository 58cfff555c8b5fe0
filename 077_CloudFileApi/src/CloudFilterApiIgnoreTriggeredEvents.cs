/*
 * Wraps an ICloudFilterApi and forwards every call to it, keeping the workspace activity ignore
 * cache informed around calls that change a file's data. Before ConvertToPlaceholder,
 * transfer-data Execute, HydratePlaceholder, SetInSyncState and UpdatePlaceholder, it queues one
 * or more DataModified skip events for the path and then calls the inner API. If that call returns
 * anything other than S_OK, the same number of skip events is removed, so a failed call leaves no
 * extra skips behind. All other members pass straight through and do not touch the cache.
 */
namespace CloudFileApi
{
    using System;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.ExtensionMethods;
    using Melvitia.Common.Windows;
    using CloudFileApi.Utilities;
    using Vanara.PInvoke;
    using VanaraCldApi = Vanara.PInvoke.CldApi;
    using Kernel32Api = Vanara.PInvoke.Kernel32;
    using Autodesk.Common.IO;

    internal class CloudFilterApiIgnoreTriggeredEvents : ICloudFilterApiIgnoreTriggeredEvents
    {
        /// <summary>
        /// The inner API performs every real operation, and this class adds only skip-event
        /// bookkeeping around it.
        /// </summary>
        private readonly ICloudFilterApi _impl;
        /// <summary>
        /// Receives SkipNextEvent before a data-changing call, and one matching RemoveSkipNextEvent
        /// for each skip when the call fails.
        /// </summary>
        private readonly IWorkspaceActivityIgnoreCache _ignoreCache;
        private readonly ILogger _logger;

        public CloudFilterApiIgnoreTriggeredEvents(ICloudFilterApi impl, IWorkspaceActivityIgnoreCache ignoreCache, ILogger logger)
        {
            Check.IsNotNull(impl, nameof(impl));
            Check.IsNotNull(ignoreCache, nameof(ignoreCache));
            Check.IsNotNull(logger, nameof(logger));

            _impl = impl;
            _ignoreCache = ignoreCache;
            _logger = logger.CreateContextLogger([nameof(CloudFilterApiIgnoreTriggeredEvents)]);
        }

        /// <summary>
        /// Plain pass-through to the inner API with no cache work.
        /// </summary>
        public void CloseHandle(VanaraCldApi.HCFFILE fileHandle)
        {
            _impl.CloseHandle(fileHandle);
        }

        public HRESULT ConnectSyncRoot(string syncRootPath, VanaraCldApi.CF_CALLBACK_REGISTRATION[] callbackTable, IntPtr callbackContext,
            VanaraCldApi.CF_CONNECT_FLAGS connectFlags, out VanaraCldApi.CF_CONNECTION_KEY connectionKey)
        {
            return _impl.ConnectSyncRoot(syncRootPath, callbackTable, callbackContext, connectFlags, out connectionKey);
        }

        /// <summary>
        /// A single skip event is queued here, so converting to a placeholder is counted as one
        /// DataModified event on the path.
        /// </summary>
        public HRESULT ConvertToPlaceholder(string path, HFILE fileHandle, IntPtr fileIdentity, uint fileIdentityLength,
            VanaraCldApi.CF_CONVERT_FLAGS convertFlags, out long convertUsn, IntPtr overlapped = default)
        {
            // Built from the path through ToFileSystemPath with type DataModified, as every skip
            // event in this class is.
            WorkspaceActivitySkipEvent skipEvent = new WorkspaceActivitySkipEvent(
                path.ToFileSystemPath(),
                WorkspaceActivityEventType.DataModified);

            // The skip is queued before the inner call, so it is already registered while the
            // operation runs.
            _ignoreCache.SkipNextEvent(skipEvent);
            HRESULT hr = _impl.ConvertToPlaceholder(path, fileHandle, fileIdentity, fileIdentityLength, convertFlags, out convertUsn, overlapped);
            // Any result other than S_OK, including other success codes, counts as failure and
            // undoes the one skip queued above.
            if (hr != HRESULT.S_OK)
            {
                _ignoreCache.RemoveSkipNextEvent(skipEvent);
            }

            return hr;
        }

        public HRESULT CreatePlaceholders(string baseDirectoryPath, VanaraCldApi.CF_PLACEHOLDER_CREATE_INFO[] placeholderArray, uint placeholderCount,
            VanaraCldApi.CF_CREATE_FLAGS createFlags, out uint entriesProcessed)
        {
            return _impl.CreatePlaceholders(baseDirectoryPath, placeholderArray, placeholderCount, createFlags, out entriesProcessed);
        }

        public HRESULT DisconnectSyncRoot(VanaraCldApi.CF_CONNECTION_KEY connectionKey)
        {
            return _impl.DisconnectSyncRoot(connectionKey);
        }

        /// <summary>
        /// Only transfer-data operations touch the cache, and every other operation type goes
        /// straight through.
        /// </summary>
        public HRESULT Execute(string path, VanaraCldApi.CF_OPERATION_INFO opInfo, ref VanaraCldApi.CF_OPERATION_PARAMETERS opParams)
        {
            bool isTransferData = opInfo.Type == VanaraCldApi.CF_OPERATION_TYPE.CF_OPERATION_TYPE_TRANSFER_DATA;
            WorkspaceActivitySkipEvent skipEvent = new WorkspaceActivitySkipEvent(
                path.ToFileSystemPath(),
                WorkspaceActivityEventType.DataModified);

            if (isTransferData)
            {
                // The same skip event is queued twice, so one transfer-data call covers two
                // DataModified events for the path.
                _ignoreCache.SkipNextEvent(skipEvent);
                _ignoreCache.SkipNextEvent(skipEvent);
            }

            HRESULT hr = _impl.Execute(path, opInfo, ref opParams);
            // Both queued skips are removed on failure. For other operation types the
            // isTransferData check leaves the cache untouched even when the call fails.
            if (hr != HRESULT.S_OK && isTransferData)
            {
                _ignoreCache.RemoveSkipNextEvent(skipEvent);
                _ignoreCache.RemoveSkipNextEvent(skipEvent);
            }

            return hr;
        }

        public T GetPlaceholderInfo<T>(HFILE fileHandle) where T : struct
        {
            return _impl.GetPlaceholderInfo<T>(fileHandle);
        }

        public VanaraCldApi.CF_PLACEHOLDER_STATE GetPlaceholderStateFromFileInfo(IntPtr infoBuffer, Kernel32Api.FILE_INFO_BY_HANDLE_CLASS infoClass)
        {
            return _impl.GetPlaceholderStateFromFileInfo(infoBuffer, infoClass);
        }

        public VanaraCldApi.CF_PLACEHOLDER_STATE GetPlaceholderStateFromFindData(in WIN32_FIND_DATA findData)
        {
            return _impl.GetPlaceholderStateFromFindData(findData);
        }

        public HRESULT GetTransferKey(HFILE fileHandle, out VanaraCldApi.CF_TRANSFER_KEY transferKey)
        {
            return _impl.GetTransferKey(fileHandle, out transferKey);
        }

        public HFILE GetWin32HandleFromProtectedHandle(VanaraCldApi.HCFFILE protectedHandle)
        {
            return _impl.GetWin32HandleFromProtectedHandle(protectedHandle);
        }

        /// <summary>
        /// One skip event covers the data change from hydrating the placeholder, and it is removed
        /// again if hydration does not return S_OK.
        /// </summary>
        public HRESULT HydratePlaceholder(string path, HFILE fileHandle, long startingOffset, long length,
            VanaraCldApi.CF_HYDRATE_FLAGS hydrateFlags, IntPtr overlapped)
        {
            WorkspaceActivitySkipEvent skipEvent = new WorkspaceActivitySkipEvent(
                path.ToFileSystemPath(),
                WorkspaceActivityEventType.DataModified);

            _ignoreCache.SkipNextEvent(skipEvent);
            HRESULT hr = _impl.HydratePlaceholder(path, fileHandle, startingOffset, length, hydrateFlags, overlapped);
            if (hr != HRESULT.S_OK)
            {
                _ignoreCache.RemoveSkipNextEvent(skipEvent);
            }

            return hr;
        }

        public HRESULT OpenFileWithOplock(string filePath, VanaraCldApi.CF_OPEN_FILE_FLAGS flags, out VanaraCldApi.SafeHCFFILE protectedHandle)
        {
            return _impl.OpenFileWithOplock(filePath, flags, out protectedHandle);
        }

        public bool ReferenceProtectedHandle(VanaraCldApi.HCFFILE protectedHandle)
        {
            return _impl.ReferenceProtectedHandle(protectedHandle);
        }

        public void ReleaseProtectedHandle(VanaraCldApi.HCFFILE protectedHandle)
        {
            _impl.ReleaseProtectedHandle(protectedHandle);
        }

        public void ReleaseTransferKey(HFILE fileHandle, VanaraCldApi.CF_TRANSFER_KEY transferKey)
        {
            _impl.ReleaseTransferKey(fileHandle, transferKey);
        }

        public HRESULT ReportProviderProgress(VanaraCldApi.CF_CONNECTION_KEY connectionKey, VanaraCldApi.CF_TRANSFER_KEY transferKey, long providerProgressTotal, long providerProgressCompleted)
        {
            return _impl.ReportProviderProgress(connectionKey, transferKey, providerProgressTotal, providerProgressCompleted);
        }

        public HRESULT RevertPlaceholder(HFILE fileHandle, VanaraCldApi.CF_REVERT_FLAGS revertFlags, IntPtr overlapped = default)
        {
            return _impl.RevertPlaceholder(fileHandle, revertFlags, overlapped);
        }

        /// <summary>
        /// Follows the same one-skip pattern as HydratePlaceholder: the skip is queued before the
        /// call and removed when the result is not S_OK.
        /// </summary>
        public HRESULT SetInSyncState(string path, HFILE fileHandle, VanaraCldApi.CF_IN_SYNC_STATE inSyncState, VanaraCldApi.CF_SET_IN_SYNC_FLAGS inSyncFlags, ref long inSyncUsn)
        {
            WorkspaceActivitySkipEvent skipEvent = new WorkspaceActivitySkipEvent(
                path.ToFileSystemPath(),
                WorkspaceActivityEventType.DataModified);

            _ignoreCache.SkipNextEvent(skipEvent);
            HRESULT hr = _impl.SetInSyncState(path, fileHandle, inSyncState, inSyncFlags, ref inSyncUsn);
            if (hr != HRESULT.S_OK)
            {
                _ignoreCache.RemoveSkipNextEvent(skipEvent);
            }

            return hr;
        }

        public HRESULT SetPinState(HFILE fileHandle, VanaraCldApi.CF_PIN_STATE pinState, VanaraCldApi.CF_SET_PIN_FLAGS pinFlags)
        {
            return _impl.SetPinState(fileHandle, pinState, pinFlags);
        }

        /// <summary>
        /// The number of skip events depends on the update flags and the dehydrate ranges.
        /// HandlePreUpdatePlaceholder queues them and returns the count, so
        /// HandlePostUpdatePlaceholder can remove exactly that many on failure.
        /// </summary>
        public HRESULT UpdatePlaceholder(string path, HFILE fileHandle, VanaraCldApi.CF_FS_METADATA fsMetadata,
            IntPtr fileIdentity, uint fileIdentityLength, VanaraCldApi.CF_FILE_RANGE[] dehydrateRangeArray,
            uint dehydrateRangeCount, VanaraCldApi.CF_UPDATE_FLAGS updateFlags, ref long updateUsn, IntPtr overlapped)
        {
            int skipEventCount = HandlePreUpdatePlaceholder(path, dehydrateRangeArray, updateFlags);
            HRESULT hr = _impl.UpdatePlaceholder(path, fileHandle, fsMetadata, fileIdentity, fileIdentityLength,
                dehydrateRangeArray, dehydrateRangeCount, updateFlags, ref updateUsn, overlapped);

            HandlePostUpdatePlaceholder(path, hr, skipEventCount);
            return hr;
        }

        /// <summary>
        /// This overload takes raw metadata as an IntPtr, and its skip-event handling is identical
        /// to the CF_FS_METADATA overload above.
        /// </summary>
        public HRESULT UpdatePlaceholder(string path, HFILE fileHandle, IntPtr fsMetadata,
            IntPtr fileIdentity, uint fileIdentityLength, VanaraCldApi.CF_FILE_RANGE[] dehydrateRangeArray,
            uint dehydrateRangeCount, VanaraCldApi.CF_UPDATE_FLAGS updateFlags, ref long updateUsn, IntPtr overlapped)
        {
            int skipEventCount = HandlePreUpdatePlaceholder(path, dehydrateRangeArray, updateFlags);
            HRESULT hr = _impl.UpdatePlaceholder(path, fileHandle, fsMetadata, fileIdentity, fileIdentityLength,
                dehydrateRangeArray, dehydrateRangeCount, updateFlags, ref updateUsn, overlapped);

            HandlePostUpdatePlaceholder(path, hr, skipEventCount);
            return hr;
        }

        /// <summary>
        /// With a count of 0 the loop does nothing and the method returns 0, so the post step
        /// removes nothing either.
        /// </summary>
        private int HandlePreUpdatePlaceholder(string path, VanaraCldApi.CF_FILE_RANGE[] dehydrateRangeArray, VanaraCldApi.CF_UPDATE_FLAGS updateFlags)
        {
            int skipEventCount = CalculateSkipEventCount(path, dehydrateRangeArray, updateFlags);
            WorkspaceActivitySkipEvent skipEvent = new WorkspaceActivitySkipEvent(
                path.ToFileSystemPath(),
                WorkspaceActivityEventType.DataModified);

            for (int i = 0; i < skipEventCount; i++)
            {
                _ignoreCache.SkipNextEvent(skipEvent);
            }

            return skipEventCount;
        }

        public HRESULT UpdateSyncProviderStatus(VanaraCldApi.CF_CONNECTION_KEY connectionKey, VanaraCldApi.CF_SYNC_PROVIDER_STATUS providerStatus)
        {
            return _impl.UpdateSyncProviderStatus(connectionKey, providerStatus);
        }

        /// <summary>
        /// Runs after every update. On S_OK it does nothing, so the queued skips remain for the
        /// events the update raises. On failure it removes skipCount skip events built the same way
        /// as in HandlePreUpdatePlaceholder.
        /// </summary>
        private void HandlePostUpdatePlaceholder(string path, HRESULT result, int skipCount)
        {
            if (result != HRESULT.S_OK)
            {
                for (int i = 0; i < skipCount; ++i)
                {
                    _ignoreCache.RemoveSkipNextEvent(new WorkspaceActivitySkipEvent(
                        path.ToFileSystemPath(),
                        WorkspaceActivityEventType.DataModified));
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins, so a flag set that fits several cases
        /// takes the earliest one. For example, DEHYDRATE, VERIFY_IN_SYNC and MARK_IN_SYNC with
        /// ranges give 6, but the same flags with a null range array give 2.
        /// </summary>
        private int CalculateSkipEventCount(string path, VanaraCldApi.CF_FILE_RANGE[] dehydrateRangeArray, VanaraCldApi.CF_UPDATE_FLAGS updateFlags)
        {
            // Requires a non-null range array and both flags. Other flags may also be set, because
            // HasFlag only tests these bits.
            if (dehydrateRangeArray != null &&
                updateFlags.HasFlag(VanaraCldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_DEHYDRATE) &&
                updateFlags.HasFlag(VanaraCldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_VERIFY_IN_SYNC))
            {
                // An event for changing pin state, USN, and dehydration.
                return 6;
            }

            // This is exact equality, so VERIFY_IN_SYNC combined with any other flag is not caught
            // here.
            if (updateFlags == VanaraCldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_VERIFY_IN_SYNC)
            {
                // Makes a single change to the platform managed USN.
                return 1;
            }

            // Once the first case has been ruled out, VERIFY_IN_SYNC together with MARK_IN_SYNC
            // gives two skip events, whatever other flags are present.
            if (updateFlags.HasFlag(VanaraCldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_VERIFY_IN_SYNC) &&
                updateFlags.HasFlag(VanaraCldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_MARK_IN_SYNC))
            {
                return 2;
            }

            // Both conditions are needed: no flags with a non-null range array falls through to
            // the default.
            if (dehydrateRangeArray == null && updateFlags == VanaraCldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_NONE)
            {
                // Hydration (and in-sync) change only.
                return 0;
            }

            // Only the exact DEHYDRATE flag with ranges gives 3. DEHYDRATE with a null array, or
            // combined with flags the earlier checks missed, reaches the default.
            if (dehydrateRangeArray != null && updateFlags == VanaraCldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_DEHYDRATE)
            {
                // Dehydration only.
                return 3;
            }

            // Hard-coded in the event the caller has not registered the supported flags above.
            int defaultEventTriggerCount = 3;
            // Every combination not matched above, such as MARK_IN_SYNC alone, gets 3 skip events
            // and a warning that lists the path and the formatted flags.
            _logger.Log(LogType.Warning,
                "Defaulting to skip-event count of {skipEventCount}. Path = {path}. CF_UPDATE_FLAGS values = ({updateFlagValues})",
                defaultEventTriggerCount,
                path,
                updateFlags.FormatUpdateFlags());

            return defaultEventTriggerCount;
        }

        /// <summary>
        /// Explicit ICloudFilterApi implementation: calls made through that interface go to the
        /// public method above and reach the inner API the same way.
        /// </summary>
        VanaraCldApi.CF_PLACEHOLDER_STATE ICloudFilterApi.GetPlaceholderStateFromFindData(in WIN32_FIND_DATA findData)
        {
            return GetPlaceholderStateFromFindData(findData);
        }
    }
}

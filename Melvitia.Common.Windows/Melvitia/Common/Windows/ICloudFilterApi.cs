using System;
using Vanara.PInvoke;

namespace Melvitia.Common.Windows;

/// <summary>The calls of the Windows Cloud Files API (cfapi), behind an interface.</summary>
public interface ICloudFilterApi
{
    void CloseHandle(CldApi.HCFFILE fileHandle);

    HRESULT ConnectSyncRoot(string syncRootPath, CldApi.CF_CALLBACK_REGISTRATION[] callbackTable, IntPtr callbackContext,
        CldApi.CF_CONNECT_FLAGS connectFlags, out CldApi.CF_CONNECTION_KEY connectionKey);

    HRESULT ConvertToPlaceholder(string path, HFILE fileHandle, IntPtr fileIdentity, uint fileIdentityLength,
        CldApi.CF_CONVERT_FLAGS convertFlags, out long convertUsn, IntPtr overlapped = default);

    HRESULT CreatePlaceholders(string baseDirectoryPath, CldApi.CF_PLACEHOLDER_CREATE_INFO[] placeholderArray, uint placeholderCount,
        CldApi.CF_CREATE_FLAGS createFlags, out uint entriesProcessed);

    HRESULT DisconnectSyncRoot(CldApi.CF_CONNECTION_KEY connectionKey);

    HRESULT Execute(string path, CldApi.CF_OPERATION_INFO opInfo, ref CldApi.CF_OPERATION_PARAMETERS opParams);

    T GetPlaceholderInfo<T>(HFILE fileHandle) where T : struct;

    CldApi.CF_PLACEHOLDER_STATE GetPlaceholderStateFromFileInfo(IntPtr infoBuffer, Kernel32.FILE_INFO_BY_HANDLE_CLASS infoClass);

    CldApi.CF_PLACEHOLDER_STATE GetPlaceholderStateFromFindData(in WIN32_FIND_DATA findData);

    HRESULT GetTransferKey(HFILE fileHandle, out CldApi.CF_TRANSFER_KEY transferKey);

    HFILE GetWin32HandleFromProtectedHandle(CldApi.HCFFILE protectedHandle);

    HRESULT HydratePlaceholder(string path, HFILE fileHandle, long startingOffset, long length,
        CldApi.CF_HYDRATE_FLAGS hydrateFlags, IntPtr overlapped);

    HRESULT OpenFileWithOplock(string filePath, CldApi.CF_OPEN_FILE_FLAGS flags, out CldApi.SafeHCFFILE protectedHandle);

    bool ReferenceProtectedHandle(CldApi.HCFFILE protectedHandle);

    void ReleaseProtectedHandle(CldApi.HCFFILE protectedHandle);

    void ReleaseTransferKey(HFILE fileHandle, CldApi.CF_TRANSFER_KEY transferKey);

    HRESULT ReportProviderProgress(CldApi.CF_CONNECTION_KEY connectionKey, CldApi.CF_TRANSFER_KEY transferKey, long providerProgressTotal, long providerProgressCompleted);

    HRESULT RevertPlaceholder(HFILE fileHandle, CldApi.CF_REVERT_FLAGS revertFlags, IntPtr overlapped = default);

    HRESULT SetInSyncState(string path, HFILE fileHandle, CldApi.CF_IN_SYNC_STATE inSyncState, CldApi.CF_SET_IN_SYNC_FLAGS inSyncFlags, ref long inSyncUsn);

    HRESULT SetPinState(HFILE fileHandle, CldApi.CF_PIN_STATE pinState, CldApi.CF_SET_PIN_FLAGS pinFlags);

    HRESULT UpdatePlaceholder(string path, HFILE fileHandle, CldApi.CF_FS_METADATA fsMetadata,
        IntPtr fileIdentity, uint fileIdentityLength, CldApi.CF_FILE_RANGE[] dehydrateRangeArray,
        uint dehydrateRangeCount, CldApi.CF_UPDATE_FLAGS updateFlags, ref long updateUsn, IntPtr overlapped = default);

    HRESULT UpdatePlaceholder(string path, HFILE fileHandle, IntPtr fsMetadata,
        IntPtr fileIdentity, uint fileIdentityLength, CldApi.CF_FILE_RANGE[] dehydrateRangeArray,
        uint dehydrateRangeCount, CldApi.CF_UPDATE_FLAGS updateFlags, ref long updateUsn, IntPtr overlapped = default);

    HRESULT UpdateSyncProviderStatus(CldApi.CF_CONNECTION_KEY connectionKey, CldApi.CF_SYNC_PROVIDER_STATUS providerStatus);
}

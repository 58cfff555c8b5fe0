using System;
using Vanara.PInvoke;

namespace Melvitia.Common.Windows;

/// <summary>Forwards each call to the Cloud Files API; the path parameters serve decorators and are not passed on.</summary>
public sealed class CloudFilterApi : ICloudFilterApi
{
    public void CloseHandle(CldApi.HCFFILE fileHandle) => CldApi.CfCloseHandle(fileHandle);

    public HRESULT ConnectSyncRoot(string syncRootPath, CldApi.CF_CALLBACK_REGISTRATION[] callbackTable, IntPtr callbackContext,
        CldApi.CF_CONNECT_FLAGS connectFlags, out CldApi.CF_CONNECTION_KEY connectionKey)
        => CldApi.CfConnectSyncRoot(syncRootPath, callbackTable, callbackContext, connectFlags, out connectionKey);

    public HRESULT ConvertToPlaceholder(string path, HFILE fileHandle, IntPtr fileIdentity, uint fileIdentityLength,
        CldApi.CF_CONVERT_FLAGS convertFlags, out long convertUsn, IntPtr overlapped = default)
        => CldApi.CfConvertToPlaceholder(fileHandle, fileIdentity, fileIdentityLength, convertFlags, out convertUsn, overlapped);

    public HRESULT CreatePlaceholders(string baseDirectoryPath, CldApi.CF_PLACEHOLDER_CREATE_INFO[] placeholderArray, uint placeholderCount,
        CldApi.CF_CREATE_FLAGS createFlags, out uint entriesProcessed)
        => CldApi.CfCreatePlaceholders(baseDirectoryPath, placeholderArray, placeholderCount, createFlags, out entriesProcessed);

    public HRESULT DisconnectSyncRoot(CldApi.CF_CONNECTION_KEY connectionKey) => CldApi.CfDisconnectSyncRoot(connectionKey);

    public HRESULT Execute(string path, CldApi.CF_OPERATION_INFO opInfo, ref CldApi.CF_OPERATION_PARAMETERS opParams)
        => CldApi.CfExecute(opInfo, ref opParams);

    public T GetPlaceholderInfo<T>(HFILE fileHandle) where T : struct => CldApi.CfGetPlaceholderInfo<T>(fileHandle);

    public CldApi.CF_PLACEHOLDER_STATE GetPlaceholderStateFromFileInfo(IntPtr infoBuffer, Kernel32.FILE_INFO_BY_HANDLE_CLASS infoClass)
        => CldApi.CfGetPlaceholderStateFromFileInfo(infoBuffer, infoClass);

    public CldApi.CF_PLACEHOLDER_STATE GetPlaceholderStateFromFindData(in WIN32_FIND_DATA findData)
        => CldApi.CfGetPlaceholderStateFromFindData(findData);

    public HRESULT GetTransferKey(HFILE fileHandle, out CldApi.CF_TRANSFER_KEY transferKey) => CldApi.CfGetTransferKey(fileHandle, out transferKey);

    public HFILE GetWin32HandleFromProtectedHandle(CldApi.HCFFILE protectedHandle) => CldApi.CfGetWin32HandleFromProtectedHandle(protectedHandle);

    public HRESULT HydratePlaceholder(string path, HFILE fileHandle, long startingOffset, long length,
        CldApi.CF_HYDRATE_FLAGS hydrateFlags, IntPtr overlapped)
        => CldApi.CfHydratePlaceholder(fileHandle, startingOffset, length, hydrateFlags, overlapped);

    public HRESULT OpenFileWithOplock(string filePath, CldApi.CF_OPEN_FILE_FLAGS flags, out CldApi.SafeHCFFILE protectedHandle)
        => CldApi.CfOpenFileWithOplock(filePath, flags, out protectedHandle);

    public bool ReferenceProtectedHandle(CldApi.HCFFILE protectedHandle) => CldApi.CfReferenceProtectedHandle(protectedHandle);

    public void ReleaseProtectedHandle(CldApi.HCFFILE protectedHandle) => CldApi.CfReleaseProtectedHandle(protectedHandle);

    public void ReleaseTransferKey(HFILE fileHandle, CldApi.CF_TRANSFER_KEY transferKey) => CldApi.CfReleaseTransferKey(fileHandle, transferKey);

    public HRESULT ReportProviderProgress(CldApi.CF_CONNECTION_KEY connectionKey, CldApi.CF_TRANSFER_KEY transferKey, long providerProgressTotal, long providerProgressCompleted)
        => CldApi.CfReportProviderProgress(connectionKey, transferKey, providerProgressTotal, providerProgressCompleted);

    public HRESULT RevertPlaceholder(HFILE fileHandle, CldApi.CF_REVERT_FLAGS revertFlags, IntPtr overlapped = default)
        => CldApi.CfRevertPlaceholder(fileHandle, revertFlags, overlapped);

    public HRESULT SetInSyncState(string path, HFILE fileHandle, CldApi.CF_IN_SYNC_STATE inSyncState, CldApi.CF_SET_IN_SYNC_FLAGS inSyncFlags, ref long inSyncUsn)
        => CldApi.CfSetInSyncState(fileHandle, inSyncState, inSyncFlags, ref inSyncUsn);

    public HRESULT SetPinState(HFILE fileHandle, CldApi.CF_PIN_STATE pinState, CldApi.CF_SET_PIN_FLAGS pinFlags)
        => CldApi.CfSetPinState(fileHandle, pinState, pinFlags, IntPtr.Zero);

    public HRESULT UpdatePlaceholder(string path, HFILE fileHandle, CldApi.CF_FS_METADATA fsMetadata,
        IntPtr fileIdentity, uint fileIdentityLength, CldApi.CF_FILE_RANGE[] dehydrateRangeArray,
        uint dehydrateRangeCount, CldApi.CF_UPDATE_FLAGS updateFlags, ref long updateUsn, IntPtr overlapped)
        => CldApi.CfUpdatePlaceholder(fileHandle, fsMetadata, fileIdentity, fileIdentityLength, dehydrateRangeArray, dehydrateRangeCount, updateFlags, ref updateUsn, overlapped);

    public HRESULT UpdatePlaceholder(string path, HFILE fileHandle, IntPtr fsMetadata,
        IntPtr fileIdentity, uint fileIdentityLength, CldApi.CF_FILE_RANGE[] dehydrateRangeArray,
        uint dehydrateRangeCount, CldApi.CF_UPDATE_FLAGS updateFlags, ref long updateUsn, IntPtr overlapped)
        => CldApi.CfUpdatePlaceholder(fileHandle, fsMetadata, fileIdentity, fileIdentityLength, dehydrateRangeArray, dehydrateRangeCount, updateFlags, ref updateUsn, overlapped);

    public HRESULT UpdateSyncProviderStatus(CldApi.CF_CONNECTION_KEY connectionKey, CldApi.CF_SYNC_PROVIDER_STATUS providerStatus)
        => CldApi.CfUpdateSyncProviderStatus(connectionKey, providerStatus);
}

/*
 * Declares a COM interface over a file placeholder. It can read and change placeholder states,
 * open the primary stream, reach the extrinsic property store, save under a name, clear the stream
 * and populate a folder. The asynchronous methods report back through an IFilePlaceholderCallback
 * that the caller supplies. Each one has a WithQos twin that also takes an IQosRecorder. Vtable
 * slots follow declaration order, so each pair must stay interleaved exactly as shown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("4d947a6d-e807-424c-94b0-a5d005fa4dcc")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFilePlaceholder
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetPlaceholderStates(out PLACEHOLDER_STATES states);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetPlaceholderStatesAsync(
            PLACEHOLDER_STATES state1,
            PLACEHOLDER_STATES state2,
            IFilePlaceholderCallback callback);

        /// <summary>
        /// Takes the same arguments as SetPlaceholderStatesAsync plus recorder. It must stay
        /// directly after that method to keep its slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetPlaceholderStatesAsyncWithQos(
            PLACEHOLDER_STATES state1,
            PLACEHOLDER_STATES state2,
            IFilePlaceholderCallback callback,
            IQosRecorder recorder);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT OpenPrimaryStreamAsync(
            FILE_PLACEHOLDER_STREAM_HANDLER hander,
            FILE_PLACEHOLDER_OPEN_OPTION options,
            UInt32 i,
            IFilePlaceholderCallback callback);

        /// <summary>
        /// Mirrors OpenPrimaryStreamAsync with an added recorder, and its slot depends on staying
        /// right after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT OpenPrimaryStreamAsyncWithQos(
            FILE_PLACEHOLDER_STREAM_HANDLER handler,
            FILE_PLACEHOLDER_OPEN_OPTION options,
            UInt32 i,
            IFilePlaceholderCallback callback,
            IQosRecorder recorder);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetExtrinsicPropertyStore(out IPropertyStore store);

        /// <summary>
        /// name is passed as a UTF-16 string through LPWStr.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Save(
            [MarshalAs(UnmanagedType.LPWStr)] string name,
            PLACEHOLDER_SAVE_OPTION option);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT ClearPrimaryStream();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT PopulateFolder();
    }
}

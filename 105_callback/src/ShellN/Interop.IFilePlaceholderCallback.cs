/*
 * Declares the callback a caller implements to follow IFilePlaceholder's asynchronous calls.
 * Progress arrives as two 64-bit counters, and completion arrives as an HRESULT in one of three
 * forms: plain, with a result object, or as OnCompleteForThumbnail with two unsigned numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport]
    [Guid("3bbe1335-5937-4ba2-b42e-93fc3d6227d9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFilePlaceholderCallback
    {
        HRESULT ShouldContinue();

        HRESULT OnProgress(
            UInt64 total,
            UInt64 progress);

        HRESULT OnComplete(HRESULT hr);

        HRESULT OnCompleteWithResult(
            HRESULT hr,
            [MarshalAs(UnmanagedType.IUnknown)]
            object result);

        HRESULT OnCompleteForThumbnail(
            HRESULT hr,
            uint ui1,
            uint ui2);
    }
}

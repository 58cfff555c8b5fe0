/*
 * Declares the COM enumerator that hands out Shell item ID lists as raw pointers. PreserveSig
 * makes each method return its HRESULT directly, so callers check status codes instead of catching
 * exceptions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport]
    [Guid("000214f2-0000-0000-c000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEnumIDList
    {
        /// <summary>
        /// rgelt needs room for at least celt pointers. pceltFetched is a raw IntPtr to an int that
        /// receives the fetched count, rather than an out int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Next(
            int celt,
            [In, Out, MarshalAs(UnmanagedType.LPArray)] IntPtr[] rgelt,
            IntPtr pceltFetched);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Skip(int celt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Reset();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Clone(
            [Out] out IEnumIDList ppenum);
    }
}

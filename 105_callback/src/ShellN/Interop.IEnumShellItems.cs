/*
 * Declares the Shell's COM enumerator over IShellItem objects. Vtable slots follow declaration
 * order, so Next, Skip, Reset and Clone must stay in this sequence.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport]
    [Guid("70629033-e363-4a28-a567-0db78006e6d7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEnumShellItems
    {
        /// <summary>
        /// rgelt is a single out slot, which fits a request with celt set to 1. pceltFetched
        /// reports how many items were written.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Next(
            int celt,
            out IShellItem rgelt,
            out int pceltFetched);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Skip(int celt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Reset();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Clone(out IEnumShellItems ppenum);
    }
}

using System;
using System.Runtime.InteropServices;

namespace Melvitia.ShellExtensions.DragDropHandler.Interop
{
    /// <summary>
    /// The shell extension's initialisation call: the folder (id list) the items are dropped on and the dragged data object.
    /// </summary>
    [ComImport, Guid("000214E8-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellExtInit
    {
        void Initialize(IntPtr pidlFolder, IntPtr pDataObj, IntPtr hKeyProgID);
    }
}

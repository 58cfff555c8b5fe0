using System.Runtime.InteropServices;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    /// <summary>
    /// The ShellWindows collection, the entry point for locating open shell windows.
    /// </summary>
    [ComImport]
    [Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface IShellWindows
    {
        /// <summary>
        /// Dispatch-only interface, so these members are bound at run time by name.
        /// </summary>
        int Count { get; }

        object Item(object index);
    }
}

/*
 * Exposes a COM-visible shell extension object that the shell sets up with a target folder and a
 * data object, then queries for context-menu entries and command invocations. Initialization, menu
 * building and invocation are passed to a single IDragDropHandler. The public constructor takes
 * the shared instance from DragDropHandlerStaticServiceProvider, so every object built that way
 * shares its state. Menu messages and command strings are answered here with S_OK.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.Shell32;
using Melvitia.ShellExtensions.DragDropHandler.Interop;

namespace Melvitia.ShellExtensions.DragDropHandler
{
    /// <summary>
    /// The fixed Guid is the class identifier COM uses to create this object.
    /// </summary>
    [ComVisible(true), Guid("1A3959A2-06D6-4FED-83E4-C92EC3718448")]
    public sealed class DragDropHandler : Interop.IShellExtInit, IContextMenu3, IContextMenu2, IContextMenu
    {
        private readonly IDragDropHandler _impl;

        public DragDropHandler() : this(DragDropHandlerStaticServiceProvider.DragDropHandler) { }

        internal DragDropHandler(IDragDropHandler impl)
        {
            // Rejects a null implementation at construction, so the forwarding members never
            // dereference null.
            Autodesk.Extensions.Check.IsNotNull(impl, nameof(impl));
            _impl = impl;
        }

        #region IShellExtInit

        void Interop.IShellExtInit.Initialize(IntPtr pidlFolder, IntPtr pDataObj, IntPtr hKeyProgID)
        {
            _impl.Initialize(pidlFolder, pDataObj, hKeyProgID);
        }

        #endregion

        #region IContextMenu

        public HRESULT QueryContextMenu(
            HMENU hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags)
        {
            return _impl.QueryContextMenu(hmenu, indexMenu, idCmdFirst, idCmdLast, uFlags);
        }

        public HRESULT InvokeCommand(in CMINVOKECOMMANDINFOEX pici)
        {
            return _impl.InvokeCommand(in pici);
        }

        /// <summary>
        /// Each explicit interface member routes back to the public InvokeCommand, so every
        /// interface version reaches the same implementation.
        /// </summary>
        HRESULT IContextMenu3.InvokeCommand(in CMINVOKECOMMANDINFOEX pici)
        {
            return InvokeCommand(in pici);
        }

        HRESULT IContextMenu2.InvokeCommand(in CMINVOKECOMMANDINFOEX pici)
        {
            return InvokeCommand(in pici);
        }

        HRESULT IContextMenu.InvokeCommand(in CMINVOKECOMMANDINFOEX pici)
        {
            return InvokeCommand(in pici);
        }

        public HRESULT GetCommandString(
            [In] IntPtr idCmd, GCS uType, [In, Optional] IntPtr pReserved,
            [Out] IntPtr pszName, uint cchMax)
        {
            return HRESULT.S_OK;
        }

        public HRESULT HandleMenuMsg(uint uMsg, [In] IntPtr wParam, [In] IntPtr lParam)
        {
            // Delegates to HandleMenuMsg2 and discards its result pointer.
            return HandleMenuMsg2(uMsg, wParam, lParam, out _);
        }

        public HRESULT HandleMenuMsg2(uint uMsg, IntPtr wParam, IntPtr lParam, out IntPtr result)
        {
            result = IntPtr.Zero;

            return HRESULT.S_OK;
        }


        #endregion
    }
}

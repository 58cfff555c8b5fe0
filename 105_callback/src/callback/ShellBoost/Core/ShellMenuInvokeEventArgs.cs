/*
 * Carries one menu invocation to handlers: folder, command, chosen item, owner window, selected
 * items and invoke details, all of which can be set only inside the library. HResult is the one
 * public result; it starts at E_NOTIMPL, and a handler sets S_OK to mark the invocation handled.
 */
using System;
using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsShell;
using System.Drawing;

namespace callback.ShellBoost.Core
{
    public sealed class ShellMenuInvokeEventArgs : EventArgs
    {
        internal ShellMenuInvokeEventArgs()
        {
            HResult = HResults.E_NOTIMPL;
        }

        public ShellFolder Folder { get; internal set; }

        public DFM_CMD Command { get; internal set; }

        public ShellMenuItem MenuItem { get; internal set; }

        public IntPtr HwndOwner { get; internal set; }

        public IReadOnlyList<ShellItem> Items { get; internal set; }
        public CMIC_MASK Mask { get; internal set; }
        public string Title { get; internal set; }
        public string Verb { get; internal set; }
        public string Parameters { get; internal set; }
        public string Directory { get; internal set; }
        public Point InvokeLocation { get; internal set; }
        public IntPtr IconHandle { get; internal set; }

        /// <summary>
        /// ShellMenu.Invoke checks this against S_OK after the menu-level handlers and again after
        /// the item's own handlers.
        /// </summary>
        public int HResult { get; set; }
    }
}

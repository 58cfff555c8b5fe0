/*
 * Event data asking a handler to supply an on-demand data object for items in a folder and window.
 * DataObject stays null unless the handler assigns one.
 */
using System;
using System.Collections.Generic;

namespace callback.ShellBoost.Core
{
    public sealed class GetOnDemandDataObjectEventArgs : EventArgs
    {
        internal GetOnDemandDataObjectEventArgs(ShellFolder folder, List<ShellItem> items, IntPtr hwnd)
        {
            Folder = folder;
            Items = items;
            Hwnd = hwnd;
        }

        public ShellFolder Folder { get; }

        public IReadOnlyList<ShellItem> Items { get; }

        public IntPtr Hwnd { get; }

        public OnDemandDataObject DataObject { get; set; }
    }
}

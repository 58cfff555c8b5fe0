using System;
using System.Collections.Generic;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides data for the <see cref="ShellFolder.MergingContextMenu"/> event.
    /// </summary>
    public class MergingContextMenuEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MergingContextMenuEventArgs"/> class with the merge type,
        /// folder, a list of items, the existing menu and the append menu.
        /// </summary>
        /// <param name="mergeType">The type of merge operation to be performed.</param>
        /// <param name="folder">The parent folder of the menu to be merged. You can query this for the folder's
        /// properties when implementing the event handler.</param>
        /// <param name="items">The list of items that will participate in the operation.</param>
        /// <param name="existingMenu">The destination menu where the menu items will be merged into. This can be null.</param>
        /// <param name="appendMenu">The source menu that will be merged into the merge destination.</param>
        internal MergingContextMenuEventArgs(ShellMenuMergeType mergeType, ShellFolder folder, List<ShellItem> items, ShellMenu existingMenu, ShellMenu appendMenu)
        {
            MergeType = mergeType;
            Folder = folder;
            // AsReadOnly wraps the caller's list without copying, so later changes to that list
            // show through. A null list throws here.
            Items = items.AsReadOnly();
            // This may be null when there is no destination menu, so handlers must check before
            // use.
            ExistingMenu = existingMenu;
            AppendMenu = appendMenu;
        }

        /// <summary>
        /// Gets the type of merge operation to be performed.
        /// </summary>
        public ShellMenuMergeType MergeType
        {
            get;
        }

        /// <summary>
        /// Gets the parent folder of the menu to be merged.
        /// </summary>
        public ShellFolder Folder
        {
            get;
        }

        /// <summary>
        /// Gets the list of items that will participate in the operation. Clients should not cache this object.
        /// </summary>
        public IReadOnlyList<ShellItem> Items
        {
            get;
        }

        /// <summary>
        /// Gets the destination menu where the menu items will be merged into.
        /// </summary>
        public ShellMenu ExistingMenu
        {
            get;
        }

        /// <summary>
        /// Gets the source menu that will be merged into the merge destination.
        /// </summary>
        public ShellMenu AppendMenu
        {
            get;
        }

        /// <summary>
        /// Gets the flags that specify how the shortcut menu can be changed. This parameter can be a combination of
        /// the following values.
        /// </summary>
        public CMF Options
        {
            get;
            // Options and Hwnd are filled in by the library after construction. They are default
            // values until then.
            internal set;
        }

        /// <summary>
        /// Gets the window handle to the owner window. The client can use this or another appropriate window handle as
        /// the owner window for its user interface.
        /// </summary>
        public IntPtr Hwnd
        {
            get;
            // The handle is a raw window handle. Zero means no owner window was supplied.
            internal set;
        }
    }
}

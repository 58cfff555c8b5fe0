/*
 * Wraps the Win32 and OLE calls the handler needs. It turns a folder pidl into a file-system path,
 * reads dropped file paths from the CF_HDROP format of a data object, checks the registered
 * "Preferred DropEffect" format for a move, and inserts or marks native menu items built from
 * ToolStripMenuItem properties. Shell and most menu calls go through the injected IShell32 and
 * IUser32. Clipboard-format registration, popup creation and global-memory locking are called
 * directly on the library. Each storage medium obtained from the data object is released in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;
using Melvitia.ShellExtensions.DragDropHandler.Interop;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.Kernel32;
using static Vanara.PInvoke.Shell32;
using static Vanara.PInvoke.User32;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Melvitia.ShellExtensions.DragDropHandler
{
    internal interface IDragDropInteropHelper
    {
        string GetFolderPath(PIDL pidlFolder);

        IEnumerable<string> GetFileList(IDataObject iDataObj);

        bool IsMoveOperation(IDataObject iDataObj);

        bool InsertMenuItem(HMENU hmenu, uint itemIndex, uint itemId, ToolStripMenuItem menuItem);

        bool SetMenuDefaultItem(HMENU hmenu, Func<MENUITEMINFO, bool> predFunc);
    }

    internal sealed class DragDropInteropHelper : IDragDropInteropHelper
    {
        private readonly IShell32 _shell32;
        private readonly IUser32 _user32;

        /// <summary>
        /// Buffer capacity for SHGetPathFromIDList, which expects room for MAX_PATH characters.
        /// </summary>
        private const int MaxPath = 260;
        private const string PreferredDropEffectFormat = "Preferred DropEffect";
        /// <summary>
        /// The bit of the drop-effect value that marks a move.
        /// </summary>
        private const int DropEffectMove = 2;

        public DragDropInteropHelper(
            IShell32 shell32, IUser32 user32)
        {
            _shell32 = shell32;
            _user32 = user32;
        }

        /// <summary>
        /// Puts severity in bit 31, shifts the facility left by 16 and ORs in the code;
        /// MAKE_HRESULT(0, 0, 3) is the value 3.
        /// </summary>
        private static HRESULT MAKE_HRESULT(uint sev, uint fac, uint code)
            => new HRESULT(sev << 31 | fac << 16 | code);

        /// <summary>
        /// With severity 0 the value counts as success while still carrying the code, which
        /// QueryContextMenu uses to report how many ids it took.
        /// </summary>
        public static HRESULT ReturnSuccess(uint fac, uint code) => MAKE_HRESULT(0, fac, code);

        private static void GetStgMedium(IDataObject iDataObj, out STGMEDIUM medium)
        {
            // Requests the dropped-file list as CF_HDROP in global memory, for the whole content
            // (lindex -1).
            var format = new FORMATETC
            {
                cfFormat = (short)CLIPFORMAT.CF_HDROP,
                ptd = IntPtr.Zero,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = -1,
                tymed = TYMED.TYMED_HGLOBAL,
            };

            iDataObj.GetData(ref format, out medium);
        }

        public string GetFolderPath(PIDL pidlFolder)
        {
            var iDListFolder = new StringBuilder(MaxPath);
            var success = _shell32.SHGetPathFromIDList(pidlFolder, iDListFolder);

            // Pidls that have no file-system path fail here and give an empty string.
            if (!success)
            {
                return string.Empty;
            }

            return iDListFolder.ToString();
        }

        private static IEnumerable<string> GetFileList(STGMEDIUM medium, IShell32 shell32)
        {
            var hDrop = new HDROP(medium.unionmember);
            // A null HDROP gives an empty list.
            if (hDrop == (HDROP)IntPtr.Zero)
            {
                return Array.Empty<string>();
            }

            var filePathCollection = new List<string>();
            var space = string.Empty;

            // Passing index 0xFFFFFFFF asks DragQueryFile for the number of dropped files instead
            // of a name.
            var maxFileIndexPlusOne = shell32.DragQueryFile(
                hDrop, uint.MaxValue, ref space, 0);

            for (uint fileIndex = 0; fileIndex < maxFileIndexPlusOne; ++fileIndex)
            {
                // With a zero-length buffer the call returns the name length without the
                // terminator, so one is added for it.
                var fileCharCount = shell32.DragQueryFile(
                    hDrop, fileIndex, ref space, 0) + 1;

                var tmp = new string('\0', (int)fileCharCount);
                var copiedChars = shell32.DragQueryFile(
                    hDrop, fileIndex, ref tmp, fileCharCount);

                // Names for which nothing was copied are skipped, so the list can be shorter than
                // the file count.
                if (copiedChars != 0)
                {
                    var path = tmp.Substring(0, (int)copiedChars);
                    filePathCollection.Add(path);
                }
            }

            return filePathCollection;
        }

        public IEnumerable<string> GetFileList(IDataObject iDataObj)
        {
            STGMEDIUM medium = default;
            try
            {
                // The finally releases the medium whether reading succeeds or throws.
                GetStgMedium(iDataObj, out medium);

                return GetFileList(medium, _shell32);
            }
            finally
            {
                Ole32.ReleaseStgMedium(ref medium);
            }
        }

        public bool IsMoveOperation(IDataObject iDataObj)
        {
            var format = new FORMATETC()
            {
                cfFormat = (short)(CLIPFORMAT)(ushort)User32.RegisterClipboardFormat(PreferredDropEffectFormat),
                ptd = IntPtr.Zero,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = -1,
                tymed = TYMED.TYMED_HGLOBAL,
            };

            // QueryGetData returns S_OK (0) only when the format is offered; if it is absent, the
            // drop is not treated as a move.
            var preferredDropEffectIsPresent = (0 == iDataObj.QueryGetData(ref format));

            if (!preferredDropEffectIsPresent)
            {
                return false;
            }

            STGMEDIUM medium = default;
            try
            {
                iDataObj.GetData(ref format, out medium);

                // Locks the global memory to read the effect DWORD; a failed lock is treated as
                // not a move.
                var medPtr = Kernel32.GlobalLock((HGLOBAL)medium.unionmember);

                if (medPtr == IntPtr.Zero)
                {
                    return false;
                }

                try
                {
                    // For example, an effect of 3 (copy and move) has bit 2 set and counts as a
                    // move, while 1 (copy) does not.
                    return (Marshal.ReadInt32(medPtr) & DropEffectMove) == DropEffectMove;
                }
                finally
                {
                    // The unlock runs before the outer finally frees the medium.
                    Kernel32.GlobalUnlock((HGLOBAL)medium.unionmember);
                }
            }
            finally
            {
                Ole32.ReleaseStgMedium(ref medium);
            }
        }

        private MENUITEMINFO BuildMenuItemInfo(uint menuItemId, ToolStripMenuItem menuItem)
        {
            var fMask = MenuItemInfoMask.MIIM_ID | MenuItemInfoMask.MIIM_STATE | MenuItemInfoMask.MIIM_FTYPE
                | MenuItemInfoMask.MIIM_STRING | MenuItemInfoMask.MIIM_BITMAP;
            var menuItemInfo = CreateMenuItemInfo(fMask);

            menuItemInfo.wID = menuItemId;

            // Items with children get an empty popup submenu; the children themselves are not
            // added.
            if (menuItem.HasDropDownItems)
            {
                menuItemInfo.fMask |= MenuItemInfoMask.MIIM_SUBMENU;
                menuItemInfo.hSubMenu = (HMENU)User32.CreatePopupMenu();
            }

            menuItemInfo.fType = default;

            menuItemInfo.dwTypeData = new StrPtrAuto(menuItem.Text);
            // Disabled and checked states are copied from the ToolStripMenuItem.
            menuItemInfo.fState = menuItem.Enabled ? default : MenuItemState.MFS_DISABLED;

            if (menuItem.Checked)
            {
                menuItemInfo.fState |= MenuItemState.MFS_CHECKED;
            }

            return menuItemInfo;
        }

        public bool InsertMenuItem(HMENU hmenu, uint itemIndex, uint itemId, ToolStripMenuItem menuItem)
        {
            var menuItemInfo = BuildMenuItemInfo(itemId, menuItem);
            // Passing true places the item at itemIndex by position, not by command id.
            return _user32.InsertMenuItem(hmenu, itemIndex, true, ref menuItemInfo);
        }

        private uint? FindMenuItemIndex(HMENU hmenu, Func<MENUITEMINFO, bool> predFunc)
        {
            var itemInfo = CreateMenuItemInfo(MenuItemInfoMask.MIIM_STATE | MenuItemInfoMask.MIIM_ID | MenuItemInfoMask.MIIM_SUBMENU | MenuItemInfoMask.MIIM_STRING);
            var menuCount = _user32.GetMenuItemCount(hmenu);

            for (uint iMenu = 0; iMenu < menuCount; iMenu++)
            {
                // Each pass first asks with no buffer so that cch returns the text length.
                itemInfo.cch = 0;
                itemInfo.dwTypeData = default;
                if (_user32.GetMenuItemInfo(hmenu, iMenu, true, ref itemInfo))
                {
                    // Items with no text, such as separators, are never passed to the predicate.
                    if (itemInfo.cch > 0)
                    {
                        // Adds room for the terminator before the second call fills in the text.
                        itemInfo.cch += 1;
                        itemInfo.dwTypeData = new StrPtrAuto(itemInfo.cch);

                        if (_user32.GetMenuItemInfo(hmenu, iMenu, true, ref itemInfo))
                        {
                            if (predFunc.Invoke(itemInfo))
                            {
                                return iMenu;
                            }
                        }
                    }
                }
            }

            return null;
        }

        private MENUITEMINFO CreateMenuItemInfo(User32.MenuItemInfoMask fMask)
        {
            // cbSize must equal the structure size for the menu APIs to accept the structure.
            var itemInfo = new MENUITEMINFO(0, default, default, default)
            {
                cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO)),
                fMask = fMask
            };

            return itemInfo;
        }

        public bool SetMenuDefaultItem(HMENU hmenu, Func<MENUITEMINFO, bool> predFunc)
        {
            var foundMenuItemIndex = FindMenuItemIndex(hmenu, predFunc);
            // Returns true when no item matches, so a missing default is not reported as a
            // failure.
            return foundMenuItemIndex == null || _user32.SetMenuDefaultItem(hmenu, foundMenuItemIndex.Value, true);
        }
    }
}

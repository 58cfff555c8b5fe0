// Stand-in for the members of Vanara.PInvoke.User32 that the product calls: menus and clipboard
// formats. There is no window system here, so a menu is a list of items kept in this process, found by
// its handle, and a clipboard format is a number handed out once per name.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Vanara.InteropServices;

namespace Vanara.PInvoke
{
    public static class User32
    {
        [Flags]
        public enum MenuItemInfoMask : uint
        {
            MIIM_STATE = 0x00000001,
            MIIM_ID = 0x00000002,
            MIIM_SUBMENU = 0x00000004,
            MIIM_CHECKMARKS = 0x00000008,
            MIIM_TYPE = 0x00000010,
            MIIM_DATA = 0x00000020,
            MIIM_STRING = 0x00000040,
            MIIM_BITMAP = 0x00000080,
            MIIM_FTYPE = 0x00000100,
        }

        [Flags]
        public enum MenuItemState : uint
        {
            MFS_ENABLED = 0x00000000,
            MFS_DISABLED = 0x00000003,
            MFS_CHECKED = 0x00000008,
            MFS_DEFAULT = 0x00001000,
        }

        [Flags]
        public enum MenuItemType : uint
        {
            MFT_STRING = 0x00000000,
            MFT_SEPARATOR = 0x00000800,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MENUITEMINFO
        {
            public uint cbSize;
            public MenuItemInfoMask fMask;
            public MenuItemType fType;
            public MenuItemState fState;
            public uint wID;
            public HMENU hSubMenu;
            public IntPtr hbmpChecked;
            public IntPtr hbmpUnchecked;
            public IntPtr dwItemData;
            public StrPtrAuto dwTypeData;
            public uint cch;
            public IntPtr hbmpItem;

            public MENUITEMINFO(uint id, string? text, MenuItemType type, MenuItemState state) : this()
            {
                cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO));
                wID = id;
                fType = type;
                fState = state;
                if (text != null)
                {
                    fMask = MenuItemInfoMask.MIIM_STRING;
                    dwTypeData = new StrPtrAuto(text);
                    cch = (uint)text.Length;
                }
            }
        }

        private sealed class MenuItem
        {
            public uint Id;
            public string Text = string.Empty;
            public MenuItemType Type;
            public MenuItemState State;
            public HMENU SubMenu;
        }

        private static readonly ConcurrentDictionary<IntPtr, List<MenuItem>> Menus = new();
        private static readonly ConcurrentDictionary<string, uint> ClipboardFormats = new(StringComparer.OrdinalIgnoreCase);
        private static long _lastMenu;
        private static int _lastClipboardFormat = 0xC000 - 1;

        /// <summary>A new, empty popup menu.</summary>
        public static HMENU CreatePopupMenu()
        {
            var handle = new IntPtr(Interlocked.Increment(ref _lastMenu));
            Menus[handle] = new List<MenuItem>();
            return new HMENU(handle);
        }

        /// <summary>The number of items of the menu; -1 for an unknown menu.</summary>
        public static int GetMenuItemCount(HMENU hMenu)
        {
            if (!TryGetMenu(hMenu, out var items))
            {
                return -1;
            }

            lock (items)
            {
                return items.Count;
            }
        }

        /// <summary>Inserts the item before the item at <paramref name="uItem"/> (position, or id when <paramref name="fByPosition"/> is false).</summary>
        public static bool InsertMenuItem(HMENU hMenu, uint uItem, [MarshalAs(UnmanagedType.Bool)] bool fByPosition, in MENUITEMINFO lpmi)
        {
            if (!TryGetMenu(hMenu, out var items))
            {
                return false;
            }

            var item = new MenuItem();
            Apply(item, lpmi);
            lock (items)
            {
                var index = fByPosition ? (int)Math.Min(uItem, (uint)items.Count) : items.FindIndex(i => i.Id == uItem);
                items.Insert(index < 0 ? items.Count : index, item);
            }

            return true;
        }

        /// <summary>Fills the fields that <see cref="MENUITEMINFO.fMask"/> asks for; with no text buffer, the text length goes to cch.</summary>
        public static bool GetMenuItemInfo(HMENU hMenu, uint uItem, [MarshalAs(UnmanagedType.Bool)] bool fByPosition, ref MENUITEMINFO lpmii)
        {
            if (!TryGetMenu(hMenu, out var items))
            {
                return false;
            }

            MenuItem? item;
            lock (items)
            {
                item = fByPosition ? (uItem < items.Count ? items[(int)uItem] : null) : items.Find(i => i.Id == uItem);
            }

            if (item is null)
            {
                return false;
            }

            if (lpmii.fMask.HasFlag(MenuItemInfoMask.MIIM_ID)) lpmii.wID = item.Id;
            if (lpmii.fMask.HasFlag(MenuItemInfoMask.MIIM_STATE)) lpmii.fState = item.State;
            if (lpmii.fMask.HasFlag(MenuItemInfoMask.MIIM_FTYPE)) lpmii.fType = item.Type;
            if (lpmii.fMask.HasFlag(MenuItemInfoMask.MIIM_SUBMENU)) lpmii.hSubMenu = item.SubMenu;
            if (lpmii.fMask.HasFlag(MenuItemInfoMask.MIIM_STRING))
            {
                if (lpmii.dwTypeData.IsNull || lpmii.cch == 0)
                {
                    lpmii.cch = (uint)item.Text.Length;
                }
                else
                {
                    // The buffer holds cch characters of the platform's "auto" character set (UTF-16 on
                    // Windows, one byte per character under Mono on Unix).
                    var count = Math.Min(item.Text.Length, (int)lpmii.cch - 1);
                    var text = item.Text.Substring(0, count);
                    var bytes = Marshal.SystemDefaultCharSize == 2 ? Encoding.Unicode.GetBytes(text + "\0") : Encoding.UTF8.GetBytes(text + "\0");
                    var size = Math.Min(bytes.Length, (int)lpmii.cch * Marshal.SystemDefaultCharSize);
                    Marshal.Copy(bytes, 0, (IntPtr)lpmii.dwTypeData, size);
                    Marshal.WriteByte((IntPtr)lpmii.dwTypeData, size - 1, 0);
                    lpmii.cch = (uint)count;
                }
            }

            return true;
        }

        /// <summary>Makes the item the menu's default (bold) item; the other items lose that state.</summary>
        public static bool SetMenuDefaultItem(HMENU hMenu, uint uItem, [MarshalAs(UnmanagedType.Bool)] bool fByPos)
        {
            if (!TryGetMenu(hMenu, out var items))
            {
                return false;
            }

            lock (items)
            {
                var index = fByPos ? (uItem < items.Count ? (int)uItem : -1) : items.FindIndex(i => i.Id == uItem);
                if (index < 0)
                {
                    return false;
                }

                for (var i = 0; i < items.Count; i++)
                {
                    items[i].State = i == index ? items[i].State | MenuItemState.MFS_DEFAULT : items[i].State & ~MenuItemState.MFS_DEFAULT;
                }
            }

            return true;
        }

        /// <summary>The number of the named clipboard format; the same name always gives the same number.</summary>
        public static uint RegisterClipboardFormat(string lpszFormat) =>
            ClipboardFormats.GetOrAdd(lpszFormat, _ => (uint)Interlocked.Increment(ref _lastClipboardFormat));

        private static void Apply(MenuItem item, in MENUITEMINFO info)
        {
            if (info.fMask.HasFlag(MenuItemInfoMask.MIIM_ID)) item.Id = info.wID;
            if (info.fMask.HasFlag(MenuItemInfoMask.MIIM_STATE)) item.State = info.fState;
            if (info.fMask.HasFlag(MenuItemInfoMask.MIIM_FTYPE)) item.Type = info.fType;
            if (info.fMask.HasFlag(MenuItemInfoMask.MIIM_SUBMENU)) item.SubMenu = info.hSubMenu;
            if (info.fMask.HasFlag(MenuItemInfoMask.MIIM_STRING)) item.Text = info.dwTypeData.ToString() ?? string.Empty;
        }

        private static bool TryGetMenu(HMENU hMenu, out List<MenuItem> items) => Menus.TryGetValue(hMenu.DangerousGetHandle(), out items!);
    }
}

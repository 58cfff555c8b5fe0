using System.Diagnostics.CodeAnalysis;
using Vanara.PInvoke;
using static Vanara.PInvoke.User32;

namespace Melvitia.ShellExtensions.DragDropHandler.Interop
{
    /// <summary>
    /// Thin pass-through to the native menu calls.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed class User32Wrapper : IUser32
    {
        public bool InsertMenuItem(HMENU hMenu, uint uItem, bool fByPosition, ref MENUITEMINFO lpmi)
            => User32.InsertMenuItem(hMenu, uItem, fByPosition, in lpmi);

        public int GetMenuItemCount(HMENU hMenu) => User32.GetMenuItemCount(hMenu);

        public bool GetMenuItemInfo(HMENU hMenu, uint uItem, bool fByPosition, ref MENUITEMINFO lpmii)
            => User32.GetMenuItemInfo(hMenu, uItem, fByPosition, ref lpmii);

        public bool SetMenuDefaultItem(HMENU hMenu, uint uItem, bool fByPos) => User32.SetMenuDefaultItem(hMenu, uItem, fByPos);
    }
}

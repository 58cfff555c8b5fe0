using Vanara.PInvoke;
using static Vanara.PInvoke.User32;

namespace Melvitia.ShellExtensions.DragDropHandler.Interop
{
    /// <summary>
    /// The menu calls the drop handler makes, behind an interface so the helper can be given a fake menu in tests.
    /// </summary>
    internal interface IUser32
    {
        bool InsertMenuItem(HMENU hMenu, uint uItem, bool fByPosition, ref MENUITEMINFO lpmi);

        int GetMenuItemCount(HMENU hMenu);

        bool GetMenuItemInfo(HMENU hMenu, uint uItem, bool fByPosition, ref MENUITEMINFO lpmii);

        bool SetMenuDefaultItem(HMENU hMenu, uint uItem, bool fByPos);
    }
}

using System.Collections.Generic;
using callback.ShellBoost.Core;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>Gives the shell items of the drive.</summary>
    internal interface IShellItemFromHostAppProvider
    {
        ShellFolder GetRootFolder(ShellItemIdList idList);

        IEnumerable<ShellItem> GetItemsUnderFolder(ShellFolder parent, bool containersOnly);

        ShellItem? GetIndividualItem(ShellFolder parent, string fullPathStr);
    }
}

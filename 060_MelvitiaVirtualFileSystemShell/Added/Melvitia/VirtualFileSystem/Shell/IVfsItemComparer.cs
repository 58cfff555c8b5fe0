using callback.ShellBoost.Core;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>Compares two items by a column; false leaves the comparison to the item.</summary>
    internal interface IVfsItemComparer
    {
        bool TryCompare(ShellItem itemA, ShellItem itemB, ShellFolderColumn column, out CompareIdReturnValue value);
    }
}

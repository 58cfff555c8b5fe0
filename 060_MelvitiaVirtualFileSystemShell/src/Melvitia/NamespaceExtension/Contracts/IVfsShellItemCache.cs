using callback.ShellBoost.Core;

namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>The shell items already looked up, by their id lists.</summary>
    public interface IVfsShellItemCache
    {
        bool TryGetItemFromCache(ShellItemIdList idList, out ShellItem? item);

        void AddItemToCache(ShellItemIdList idList, ShellItem? item);
    }
}

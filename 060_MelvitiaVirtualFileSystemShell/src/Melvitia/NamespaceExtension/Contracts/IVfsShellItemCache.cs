using callback.ShellBoost.Core;

namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>The shell items already looked up, by their id lists.</summary>
    public interface IVfsShellItemCache
    {
        bool TryGetItemFromCache(ShellItemIdList idList, out ShellItem? item);

        void AddItemToCache(ShellItemIdList idList, ShellItem? item);

        /// <summary>Drops every cached item whose file system path is this one.</summary>
        void RemoveItemFromCache(string fileSystemPath);

        void Clear();
    }
}

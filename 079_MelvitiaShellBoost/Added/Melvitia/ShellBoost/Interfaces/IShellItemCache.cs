using System.Collections.Generic;
using Autodesk.Common.IO;
using callback.ShellBoost.Core;

namespace Melvitia.ShellBoost.Interfaces
{
    /// <summary>
    /// The shell items handed to Explorer, by ID list and by relative path.
    /// </summary>
    public interface IShellItemCache
    {
        bool TryGetItemFromCache(ShellItemIdList idList, out ShellItem item);

        void AddItemToCache(ShellItemIdList idList, ShellItem item);

        bool Contains(RelativePath relativePath);

        void Clear();

        void Clear(IEnumerable<RelativePath> relativePaths);
    }
}

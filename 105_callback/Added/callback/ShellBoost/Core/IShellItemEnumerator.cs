using System.Collections.Generic;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// A folder that enumerates its items itself, with the whole enumeration options.
    /// </summary>
    public interface IShellItemEnumerator
    {
        IEnumerable<ShellItem> EnumItems(ShellItemEnumerationOptions options);
    }
}

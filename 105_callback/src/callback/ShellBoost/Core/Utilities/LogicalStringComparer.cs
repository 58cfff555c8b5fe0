using System.Collections.Generic;
using System.Linq;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>
    /// Provides default implementation for <see cref="IComparer{T}"/> that
    /// extension methods using this object will use for comparing <see cref="string"/>s.
    /// </summary>
    /// <remarks>
    /// Windows Explorer sorts the contents of file system folders in a logical order –
    /// a sequence that people are accustomed to. This type of ordering, called logical sorting,
    /// sometimes differs from a strict alphabetical sorting. For example, in strict alphabetical sorting,
    /// item "10" would be sorted before item "9" because "1" is before "9" in the Unicode table.
    /// In logical sorting, item "9" is before item "10" because numeric order is understood.
    /// </remarks>
    public class LogicalStringComparer : IComparer<string> {
        /// <summary>
        /// Ordering, including nulls and digit runs, is decided entirely by
        /// ShellUtilities.StringCompareLogical; this type only adapts it for sorted collections and
        /// LINQ.
        /// </summary>
        public int Compare(string x, string y) => ShellUtilities.StringCompareLogical(x,y);
    }
}

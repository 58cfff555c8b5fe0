/*
 * Adapts ShellUtilities.ShellStringCompare to IComparer<string> so sorting can use shell-style
 * string ordering.
 */
using System.Collections.Generic;

namespace callback.ShellBoost.Core.Utilities
{
    public class ShellStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return ShellUtilities.ShellStringCompare(x, y);
        }
    }
}

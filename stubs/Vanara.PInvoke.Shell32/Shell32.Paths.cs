// Stand-in (continued): the shell's unique-name helper. It looks at the folder as it is on disk:
// the first of "spec", "short (2)", "short (3)", ... that names nothing there is given, as a full path.
using System.IO;
using System.Text;

namespace Vanara.PInvoke
{
    public static partial class Shell32
    {
        public static bool PathYetAnotherMakeUniqueName(StringBuilder pszUniqueName, string pszPath, string? pszShort, string? pszFileSpec)
        {
            var candidate = Path.Combine(pszPath, pszFileSpec ?? pszShort ?? string.Empty);
            for (var i = 2; File.Exists(candidate) || Directory.Exists(candidate); i++)
            {
                if (i > 9999)
                {
                    return false;
                }

                candidate = Path.Combine(pszPath, (pszShort ?? pszFileSpec) + " (" + i + ")");
            }

            pszUniqueName.Clear().Append(candidate);
            return true;
        }
    }
}

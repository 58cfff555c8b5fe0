using System;
using System.IO;
using System.Linq;

namespace Autodesk.Common.Windows.Win32.NativeHelpers;

public static class Paths
{
    /// <summary>
    /// The path with each existing name in the case the file system stores it (what the shell
    /// shows); names that don't exist keep the case given.
    /// </summary>
    public static string GetPathWithShellCasing(string path)
    {
        if (path == null)
            throw new ArgumentNullException(nameof(path));
        var full = Path.GetFullPath(path);
        var root = Path.GetPathRoot(full) ?? string.Empty;
        var current = root.ToUpperInvariant().Length == 3 && root[1] == ':' ? root.ToUpperInvariant() : root;
        foreach (var name in full.Substring(root.Length).Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
        {
            var stored = System.IO.Directory.Exists(current)
                ? new DirectoryInfo(current).EnumerateFileSystemInfos().Select(i => i.Name).FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                : null;
            current = Path.Combine(current, stored ?? name);
        }
        return current;
    }
}

using System;
using System.IO;
using System.Linq;

namespace Melvitia.Common.Utilities.IO;

public static class PathUtilities
{
    /// <summary>
    /// How many folders deep the target lies below the root: 0 for the root itself, -1 when the
    /// target is not inside the root.
    /// </summary>
    public static int CalculateSubfolderDepth(string rootPath, string targetPath)
    {
        var root = Split(rootPath);
        var target = Split(targetPath);
        if (target.Length < root.Length || !root.SequenceEqual(target.Take(root.Length), StringComparer.OrdinalIgnoreCase))
        {
            return -1;
        }

        return target.Length - root.Length;
    }

    private static string[] Split(string path)
        => path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
}

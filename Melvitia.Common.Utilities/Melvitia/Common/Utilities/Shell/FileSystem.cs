using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.Shell;

/// <summary>Paths as the shell writes them in file references.</summary>
public static class FileSystem
{
    private static readonly char[] Separators = { '\\', '/' };

    /// <summary>
    /// The path of <paramref name="target"/> as seen from the folder of <paramref name="file"/>
    /// (both relative to the same root), with ".." for each folder to climb; names are compared
    /// ignoring case. For example "A\B\x.iam" and "A\C\y.ipt" give "..\C\y.ipt".
    /// </summary>
    public static RelativePath GetPathOfFileRelativeToAnother(RelativePath file, RelativePath target)
    {
        if (file is null)
            throw new ArgumentNullException(nameof(file));
        if (target is null)
            throw new ArgumentNullException(nameof(target));

        var fromFolder = Split(file.Value);
        fromFolder.RemoveAt(fromFolder.Count - 1);
        var to = Split(target.Value);

        var common = 0;
        while (common < fromFolder.Count && common < to.Count - 1 && string.Equals(fromFolder[common], to[common], StringComparison.OrdinalIgnoreCase))
            common++;

        var parts = Enumerable.Repeat("..", fromFolder.Count - common).Concat(to.Skip(common));
        return new RelativePath(string.Join("\\", parts));
    }

    private static List<string> Split(string path) =>
        path.Split(Separators, StringSplitOptions.RemoveEmptyEntries).Where(p => p != ".").ToList();
}

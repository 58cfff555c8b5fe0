using System;

namespace Melvitia.Common.Utilities.ExtensionMethods;

/// <summary>Extended-length (\\?\) forms of Windows paths.</summary>
public static class ExtendedPathExtensions
{
    private const string ExtendedPrefix = @"\\?\";
    private const string ExtendedUncPrefix = @"\\?\UNC\";

    /// <summary>
    /// Gives the path the extended-length prefix (\\?\ or \\?\UNC\ for a share) so that it may
    /// exceed MAX_PATH; a path that has it, or a relative path, is returned as it is.
    /// </summary>
    public static string GetExtendedPath(this string path)
    {
        if (string.IsNullOrEmpty(path) || path.StartsWith(ExtendedPrefix, StringComparison.Ordinal))
        {
            return path;
        }

        if (path.StartsWith(@"\\", StringComparison.Ordinal))
        {
            return ExtendedUncPrefix + path.Substring(2);
        }

        return path.Length >= 2 && path[1] == ':' ? ExtendedPrefix + path : path;
    }

    /// <summary>Removes the extended-length prefix that <see cref="GetExtendedPath"/> adds.</summary>
    public static string GetNonExtendedPath(this string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }

        if (path.StartsWith(ExtendedUncPrefix, StringComparison.OrdinalIgnoreCase))
        {
            return @"\\" + path.Substring(ExtendedUncPrefix.Length);
        }

        return path.StartsWith(ExtendedPrefix, StringComparison.Ordinal) ? path.Substring(ExtendedPrefix.Length) : path;
    }
}

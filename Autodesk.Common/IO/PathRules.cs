using System;

namespace Autodesk.Common.IO;

/// <summary>
/// The shared rules of the path types: both separators are accepted, the comparison ignores
/// case, the extended-length prefix and separators at either end of the text.
/// </summary>
internal static class PathRules
{
    internal const string ExtendedPrefix = @"\\?\";
    internal const string ExtendedUncPrefix = @"\\?\UNC\";
    internal static readonly char[] Separators = { '\\', '/' };

    internal static bool IsSeparator(char c) => c == '\\' || c == '/';

    /// <summary>The text without the extended-length prefix (\\?\C:\a gives C:\a, \\?\UNC\s\a gives \\s\a).</summary>
    internal static string RemoveExtendedPrefix(string path)
    {
        if (path.StartsWith(ExtendedUncPrefix, StringComparison.OrdinalIgnoreCase))
            return @"\\" + path.Substring(ExtendedUncPrefix.Length);
        if (path.StartsWith(ExtendedPrefix, StringComparison.Ordinal))
            return path.Substring(ExtendedPrefix.Length);
        return path;
    }

    /// <summary>The text with the extended-length prefix; a relative path is returned as it is.</summary>
    internal static string AddExtendedPrefix(string path)
    {
        if (path.StartsWith(ExtendedPrefix, StringComparison.Ordinal))
            return path;
        if (path.StartsWith(@"\\", StringComparison.Ordinal))
            return ExtendedUncPrefix + path.Substring(2);
        if (path.Length >= 2 && path[1] == ':')
            return ExtendedPrefix + path;
        return path;
    }

    /// <summary>A full path's key for comparing: no extended prefix, backslashes, no trailing separator (except at a root).</summary>
    internal static string FullKey(string path)
    {
        var key = RemoveExtendedPrefix(path).Replace('/', '\\');
        var trimmed = key.TrimEnd('\\');
        if (trimmed.Length == 0)
            return key.Length == 0 ? key : @"\";
        if (trimmed.Length == 2 && trimmed[1] == ':')
            return trimmed + @"\";
        return trimmed;
    }

    /// <summary>A relative path's key for comparing: backslashes, no separators at either end.</summary>
    internal static string RelativeKey(string path) => path.Replace('/', '\\').Trim('\\');

    internal static int Compare(string a, string b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase);

    internal static int Hash(string key) => StringComparer.OrdinalIgnoreCase.GetHashCode(key);

    /// <summary>True when <paramref name="key"/> lies strictly under <paramref name="ancestorKey"/>; both are keys.</summary>
    internal static bool IsStrictlyUnder(string key, string ancestorKey)
    {
        if (ancestorKey.Length == 0)
            return key.Length > 0;
        if (key.Length <= ancestorKey.Length || !key.StartsWith(ancestorKey, StringComparison.OrdinalIgnoreCase))
            return false;
        return ancestorKey[ancestorKey.Length - 1] == '\\' || key[ancestorKey.Length] == '\\';
    }

    /// <summary>Index of the last separator of the text with trailing separators left out, or -1.</summary>
    internal static int LastSeparator(string path)
    {
        var end = path.Length;
        while (end > 0 && IsSeparator(path[end - 1]))
            end--;
        return end == 0 ? -1 : path.LastIndexOfAny(Separators, end - 1);
    }

    /// <summary>The last name of the path (C:\a\b.txt gives b.txt; a trailing separator is ignored).</summary>
    internal static string LastName(string path)
    {
        var trimmed = path.TrimEnd(Separators);
        var i = trimmed.LastIndexOfAny(Separators);
        var name = trimmed.Substring(i + 1);
        return name.Length == 2 && name[1] == ':' ? string.Empty : name;
    }

    /// <summary>The extension of the last name, dot included, or an empty string.</summary>
    internal static string Extension(string path)
    {
        var name = LastName(path);
        var dot = name.LastIndexOf('.');
        return dot <= 0 || dot == name.Length - 1 ? string.Empty : name.Substring(dot);
    }

    /// <summary>The root of a full path: C:\ for C:\a, \\server\share\ for a UNC path, / for /a; null for a relative path.</summary>
    internal static string? Root(string path)
    {
        var bare = RemoveExtendedPrefix(path);
        if (bare.Length >= 2 && bare[1] == ':')
            return bare.Substring(0, 2) + (bare.Length > 2 && IsSeparator(bare[2]) ? bare[2].ToString() : @"\");
        if (bare.Length >= 2 && IsSeparator(bare[0]) && IsSeparator(bare[1]))
        {
            var server = bare.IndexOfAny(Separators, 2);
            if (server < 0)
                return bare + @"\";
            var share = bare.IndexOfAny(Separators, server + 1);
            return share < 0 ? bare + @"\" : bare.Substring(0, share + 1);
        }
        if (bare.Length >= 1 && IsSeparator(bare[0]))
            return bare.Substring(0, 1);
        return null;
    }

    /// <summary>The parent of a full path, null at a root.</summary>
    internal static string? FullParent(string path)
    {
        var root = Root(path);
        if (root != null && FullKey(path).Length <= FullKey(root).Length)
            return null;
        var i = LastSeparator(path);
        if (i < 0)
            return null;
        var parent = path.Substring(0, i);
        var prefixed = path.StartsWith(ExtendedPrefix, StringComparison.Ordinal);
        if (root != null && FullKey(parent).Length <= FullKey(root).Length)
            return prefixed ? AddExtendedPrefix(root) : root;
        return parent;
    }

    /// <summary>Joins a base and a relative part with one separator of the base's kind.</summary>
    internal static string Join(string basePath, string relative)
    {
        relative = relative.TrimStart(Separators);
        if (basePath.Length == 0)
            return relative;
        if (relative.Length == 0)
            return basePath;
        var sep = basePath.IndexOf('/') >= 0 && basePath.IndexOf('\\') < 0 ? '/' : '\\';
        return IsSeparator(basePath[basePath.Length - 1]) ? basePath + relative : basePath + sep + relative;
    }
}

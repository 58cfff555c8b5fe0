using System;
using System.IO;

namespace Melvitia.Common.Utilities.IO;

/// <summary>Tells paths on network shares from local ones.</summary>
public static class NetworkPathExtensions
{
    /// <summary>
    /// True for a UNC path (\\server\share\...) or a path on a drive mapped to a network share;
    /// an extended-length local path (\\?\C:\...) is not one.
    /// </summary>
    public static bool IsNetworkPath(this string? path)
    {
        if (string.IsNullOrEmpty(path))
            return false;
        if (path!.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase))
            return true;
        if (path.StartsWith(@"\\?\", StringComparison.Ordinal) || path.StartsWith(@"\\.\", StringComparison.Ordinal))
            return false;
        if (path.StartsWith(@"\\", StringComparison.Ordinal))
            return true;
        var root = Path.GetPathRoot(path);
        if (string.IsNullOrEmpty(root))
            return false;
        try
        {
            return new DriveInfo(root).DriveType == DriveType.Network;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }
}

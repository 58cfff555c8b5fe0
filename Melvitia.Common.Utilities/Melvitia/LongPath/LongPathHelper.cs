using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Melvitia.LongPath;

/// <summary>
/// Long (full) and short (8.3) forms of paths, from the file system. Where the system keeps no
/// short names (or isn't Windows), a path is its own long form and has no short form.
/// </summary>
public static class LongPathHelper
{
    /// <summary>The classic path limit, MAX_PATH.</summary>
    public const int MaxPath = 260;

    public static bool IsLongPath(string path) => path != null && path.Length >= MaxPath;

    public static string GetLongPath(string path)
        => TryGetLongPath(path, out var longPath) ? longPath! : throw new FileNotFoundException("The path does not exist.", path);

    public static string GetShortPath(string path)
        => TryGetShortPath(path, out var shortPath) ? shortPath! : throw new FileNotFoundException("The path has no short form.", path);

    public static bool TryGetLongPath(string path, out string? longPath)
    {
        longPath = null;
        if (string.IsNullOrEmpty(path) || !(File.Exists(path) || Directory.Exists(path)))
        {
            return false;
        }

        if (!IsWindows)
        {
            longPath = Path.GetFullPath(path);
            return true;
        }

        longPath = CallPathApi(GetLongPathNameW, path);
        return longPath != null;
    }

    public static bool TryGetShortPath(string path, out string? shortPath)
    {
        shortPath = null;
        if (string.IsNullOrEmpty(path) || !IsWindows || !(File.Exists(path) || Directory.Exists(path)))
        {
            return false;
        }

        shortPath = CallPathApi(GetShortPathNameW, path);
        return shortPath != null;
    }

    /// <summary>Gives the short form only for a path too long for MAX_PATH; false when none is needed or none exists.</summary>
    public static bool TryGetShortPathIfRequired(string path, out string? shortPath)
    {
        shortPath = null;
        return IsLongPath(path) && TryGetShortPath(path, out shortPath) && shortPath != null && !IsLongPath(shortPath);
    }

    private const int ErrorFileNotFound = 2;
    private const int ErrorPathNotFound = 3;

    private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

    private delegate uint PathApi(string path, StringBuilder buffer, uint length);

    private static string? CallPathApi(PathApi api, string path)
    {
        var extended = path.StartsWith(@"\\?\", StringComparison.Ordinal) || path.Length < MaxPath ? path : @"\\?\" + Path.GetFullPath(path);
        var buffer = new StringBuilder(MaxPath);
        var needed = api(extended, buffer, (uint)buffer.Capacity);
        if (needed > buffer.Capacity)
        {
            buffer = new StringBuilder((int)needed);
            needed = api(extended, buffer, (uint)buffer.Capacity);
        }

        if (needed == 0)
        {
            var error = Marshal.GetLastWin32Error();
            if (error is ErrorFileNotFound or ErrorPathNotFound)
            {
                return null;
            }

            throw new LongPathConversionException($"Converting the path failed with error {error}.", new Vanara.PInvoke.Win32Error((uint)error).ToHRESULT());
        }

        var result = buffer.ToString();
        return extended != path && result.StartsWith(@"\\?\", StringComparison.Ordinal) ? result.Substring(4) : result;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern uint GetLongPathNameW(string path, StringBuilder buffer, uint length);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern uint GetShortPathNameW(string path, StringBuilder buffer, uint length);
}

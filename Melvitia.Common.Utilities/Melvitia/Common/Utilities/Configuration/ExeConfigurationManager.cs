using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;

namespace Melvitia.Common.Utilities.Configuration;

/// <summary>
/// Reads the appSettings of the host program's configuration file (the running program's, or
/// the one at <see cref="HostExePath"/> when set).
/// </summary>
public static class ExeConfigurationManager
{
    private static readonly object _lock = new object();
    private static string? _hostExePath;
    private static System.Configuration.Configuration? _configuration;

    /// <summary>The program whose .config file is read; setting it drops the configuration read so far.</summary>
    public static string? HostExePath
    {
        get => _hostExePath;
        set
        {
            lock (_lock)
            {
                _hostExePath = value;
                _configuration = null;
            }
        }
    }

    public static System.Configuration.Configuration GetHostExeCurrentConfiguration()
    {
        lock (_lock)
        {
            return _configuration ??= string.IsNullOrEmpty(_hostExePath)
                ? ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None)
                : ConfigurationManager.OpenExeConfiguration(_hostExePath);
        }
    }

    /// <summary>The setting's text, or the default when the key is absent.</summary>
    public static string? GetAppSetting(string key, string? defaultValue = null)
        => GetHostExeCurrentConfiguration().AppSettings.Settings[key]?.Value ?? defaultValue;

    /// <summary>The setting converted to T; the default of T when absent or not convertible.</summary>
    public static T GetAppSettingAs<T>(string key)
        => TryGetAppSetting(key, out T value) ? value : default!;

    public static bool TryGetAppSetting<T>(string key, out T value)
    {
        var text = GetAppSetting(key);
        if (text != null && TryConvertText(text, out value))
        {
            return true;
        }

        value = default!;
        return false;
    }

    public static T? TryGetAppSettingAs<T>(string key)
        where T : struct
        => TryGetAppSetting(key, out T value) ? value : (T?)null;

    /// <summary>Converts invariant-culture text to T; null when it doesn't convert.</summary>
    public static T? TryConvert<T>(string text)
        where T : struct
        => TryConvertText(text, out T value) ? value : (T?)null;

    /// <summary>
    /// The setting as a full path, environment variables expanded, relative paths taken from the
    /// program's folder; with createPath the folder (or the file's folder) is created.
    /// </summary>
    public static string? GetExpandedPathFromAppSetting(string key, bool createPath, string? defaultValue = null)
    {
        var text = GetAppSetting(key, defaultValue);
        if (string.IsNullOrWhiteSpace(text))
        {
            return text;
        }

        var expanded = Environment.ExpandEnvironmentVariables(text);
        if (!Path.IsPathRooted(expanded))
        {
            var baseFolder = Path.GetDirectoryName(string.IsNullOrEmpty(_hostExePath) ? AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar : _hostExePath)!;
            expanded = Path.GetFullPath(Path.Combine(baseFolder, expanded));
        }

        if (createPath)
        {
            CreatePathForConfigurationSetting(expanded);
        }

        return expanded;
    }

    /// <summary>Creates the folder a setting names: the path itself, or its folder when it names a file.</summary>
    public static void CreatePathForConfigurationSetting(string path)
    {
        var folder = Path.HasExtension(path) ? Path.GetDirectoryName(path) : path;
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }

    private static bool TryConvertText<T>(string text, out T value)
    {
        value = default!;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        try
        {
            object? converted;
            if (type == typeof(string))
            {
                converted = text;
            }
            else if (type == typeof(TimeSpan))
            {
                converted = TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            }
            else if (type.IsEnum)
            {
                converted = Enum.Parse(type, text, true);
            }
            else
            {
                converted = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text.Trim());
            }

            if (converted is null)
            {
                return false;
            }

            value = (T)converted;
            return true;
        }
        catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is NotSupportedException || (ex.InnerException is FormatException))
        {
            return false;
        }
    }
}

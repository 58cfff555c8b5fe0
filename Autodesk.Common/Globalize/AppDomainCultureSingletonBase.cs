using System;
using System.Globalization;
using System.Threading;

namespace Autodesk.Common.Globalize;

/// <summary>
/// One instance per derived type and application domain that sets the domain's format and
/// language cultures: the operating system's by default, or those given. Each assembly derives
/// its own type, so each is initialized once however many tools share the domain.
/// </summary>
public abstract class AppDomainCultureSingletonBase<T>
    where T : AppDomainCultureSingletonBase<T>, new()
{
    private static readonly object InstanceLock = new object();
    private static T? _instance;

    private readonly CultureInfo _operatingSystemFormat = CultureInfo.CurrentCulture;
    private readonly CultureInfo _operatingSystemLanguage = CultureInfo.CurrentUICulture;

    /// <exception cref="InvalidOperationException">Initialize hasn't run.</exception>
    public static T Instance => _instance ?? throw new InvalidOperationException($"{typeof(T).Name} is used before Initialize.");

    public string CurrentLanguageCultureName { get; private set; } = string.Empty;

    /// <summary>Creates the instance once, with the operating system's cultures.</summary>
    public static void Initialize() => Initialize(null, null);

    /// <summary>Creates the instance once and applies the given settings (null: the operating system's culture).</summary>
    public static void Initialize(FormatCultureSettings? format, LanguageCultureSettings? language)
    {
        lock (InstanceLock)
        {
            if (_instance != null)
                return;
            var instance = new T();
            instance.ApplyCultureSettings(format, language);
            _instance = instance;
        }
    }

    /// <summary>Sets the domain's default cultures and the calling thread's to the chosen ones.</summary>
    public void ApplyCultureSettings(FormatCultureSettings? format, LanguageCultureSettings? language)
    {
        var formatCulture = format?.Resolve(_operatingSystemFormat) ?? _operatingSystemFormat;
        var languageCulture = language?.Resolve(_operatingSystemLanguage) ?? _operatingSystemLanguage;
        CultureInfo.DefaultThreadCurrentCulture = formatCulture;
        CultureInfo.DefaultThreadCurrentUICulture = languageCulture;
        Thread.CurrentThread.CurrentCulture = formatCulture;
        Thread.CurrentThread.CurrentUICulture = languageCulture;
        CurrentLanguageCultureName = languageCulture.Name;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Utilities.Configuration;
using Newtonsoft.Json;

namespace Melvitia.Common.Utilities.FeatureFlags;

/// <summary>
/// The value a feature flag has when no flag service answers: the program's setting
/// "FeatureFlags.Default.&lt;flag&gt;" (JSON for lists and maps), else off / unset / empty.
/// </summary>
public static class FeatureFlagDefaults
{
    public const string SettingPrefix = "FeatureFlags.Default.";

    public static T GetFeatureFlagDefault<T>(string featureFlagName)
    {
        var text = ExeConfigurationManager.GetAppSetting(SettingPrefix + featureFlagName);
        if (!string.IsNullOrWhiteSpace(text))
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(IsPlainText<T>(text!) ? JsonConvert.ToString(text) : text!)!;
            }
            catch (JsonException)
            {
                // An unreadable setting counts as no setting.
            }
        }

        return EmptyValue<T>();
    }

    internal static T EmptyValue<T>()
    {
        if (typeof(T) == typeof(IReadOnlyDictionary<string, IEnumerable<string>>))
        {
            return (T)(object)new Dictionary<string, IEnumerable<string>>();
        }

        return default!;
    }

    private static bool IsPlainText<T>(string text)
        => typeof(T) == typeof(string) && !text.TrimStart().StartsWith("\"", StringComparison.Ordinal);
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Melvitia.Common.Contracts.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvitia.Common.Utilities.FeatureFlags;

public static class FeatureFlagUtils
{
    /// <summary>The name under which the flags travel to add-ins among an execution context's instructions.</summary>
    public const string FeatureFlagsKey = "FeatureFlagsKey";

    private static PropertyInfo[] FlagProperties => typeof(IFeatureFlags).GetProperties();

    /// <summary>Every flag with its current value as text, in the interface's order.</summary>
    public static IReadOnlyDictionary<string, string> GetAllFlags(IFeatureFlags featureFlags)
        => FlagProperties.ToDictionary(p => p.Name, p => FormatValue(p.GetValue(featureFlags)));

    /// <summary>The flag service's key of a flag: its name in lower case with words split by dashes ("UseScanning" is "use-scanning").</summary>
    public static string GetLaunchDarklyFeatureFlagKey(string featureFlagName)
    {
        var sb = new StringBuilder(featureFlagName.Length + 8);
        for (var i = 0; i < featureFlagName.Length; i++)
        {
            var c = featureFlagName[i];
            var startsWord = i > 0 && char.IsUpper(c)
                && (char.IsLower(featureFlagName[i - 1]) || char.IsDigit(featureFlagName[i - 1])
                    || (i + 1 < featureFlagName.Length && char.IsLower(featureFlagName[i + 1])));
            if (startsWord)
            {
                sb.Append('-');
            }

            sb.Append(char.ToLowerInvariant(c));
        }

        return sb.ToString();
    }

    /// <summary>The overrides set for the on/off and number flags, flag name to value as text.</summary>
    public static IReadOnlyCollection<KeyValuePair<string, string>> GetAllValueTypeOverrideFlags(IOverrideFeatureFlags overrideFeatureFlags)
    {
        var result = new List<KeyValuePair<string, string>>();
        var getFlag = typeof(IOverrideFeatureFlags).GetMethod(nameof(IOverrideFeatureFlags.GetFeatureFlag))!;
        foreach (var property in FlagProperties)
        {
            var valueType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (!valueType.IsValueType)
            {
                continue;
            }

            var value = getFlag.MakeGenericMethod(valueType).Invoke(overrideFeatureFlags, new object[] { property.Name });
            if (value != null)
            {
                result.Add(new KeyValuePair<string, string>(property.Name, FormatValue(value)));
            }
        }

        return result;
    }

    /// <summary>The flags as one instruction for add-ins: <see cref="FeatureFlagsKey"/> to the flags in JSON.</summary>
    public static IDictionary<string, string> CreateAdditionalInstructions(IFeatureFlags featureFlags)
    {
        var json = new JObject();
        foreach (var property in FlagProperties)
        {
            var value = property.GetValue(featureFlags);
            json[property.Name] = value is null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        return new Dictionary<string, string> { [FeatureFlagsKey] = json.ToString(Formatting.None) };
    }

    /// <summary>
    /// Flags sent by <see cref="CreateAdditionalInstructions"/>; a flag missing from the text (or
    /// no text at all) has its default value.
    /// </summary>
    public static IFeatureFlags Deserialize(string? serializedFeatureFlags)
    {
        var values = string.IsNullOrWhiteSpace(serializedFeatureFlags) ? new JObject() : JObject.Parse(serializedFeatureFlags!);
        var flags = DispatchProxy.Create<IFeatureFlags, FeatureFlagsSnapshot>();
        ((FeatureFlagsSnapshot)(object)flags).Values = values;
        return flags;
    }

    internal static string FormatValue(object? value)
    {
        switch (value)
        {
            case null:
                return string.Empty;
            case bool b:
                return b ? "true" : "false";
            case string s:
                return s;
            case IDictionary dictionary:
                return JsonConvert.SerializeObject(dictionary);
            case IFormattable formattable:
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            default:
                return value.ToString() ?? string.Empty;
        }
    }
}

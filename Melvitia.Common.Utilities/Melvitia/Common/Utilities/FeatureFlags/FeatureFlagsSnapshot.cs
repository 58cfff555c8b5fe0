using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Melvitia.Common.Utilities.FeatureFlags;

/// <summary>Fixed flag values read from JSON; behind an IFeatureFlags proxy made by <see cref="FeatureFlagUtils.Deserialize"/>.</summary>
public class FeatureFlagsSnapshot : DispatchProxy
{
    internal JObject Values { get; set; } = new JObject();

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        if (targetMethod is null || !targetMethod.Name.StartsWith("get_", StringComparison.Ordinal))
        {
            throw new NotSupportedException($"{targetMethod?.Name} is not a flag.");
        }

        var name = targetMethod.Name.Substring(4);
        var type = targetMethod.ReturnType;
        if (Values.TryGetValue(name, out var token) && token.Type != JTokenType.Null)
        {
            return token.ToObject(type == typeof(IReadOnlyDictionary<string, IEnumerable<string>>) ? typeof(Dictionary<string, IEnumerable<string>>) : type);
        }

        var getDefault = typeof(FeatureFlagDefaults).GetMethod(nameof(FeatureFlagDefaults.GetFeatureFlagDefault))!.MakeGenericMethod(type);
        return getDefault.Invoke(null, new object[] { name });
    }
}

using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.FeatureFlags;

/// <summary>
/// Writes the state of the experiment flags an analytics event reports as one dimension value:
/// "Flag=value" pairs joined by ';'; a flag that the flag set has no value for is "unset".
/// </summary>
public sealed class FeatureFlagToAnalyticsConverter : IFeatureFlagToAnalyticsConverter
{
    public string CreateCustomDimensionValue(IFeatureFlags featureFlags, IEnumerable<IFeatureFlags.FeatureFlag> flags)
    {
        var values = FeatureFlagUtils.GetAllFlags(featureFlags).ToDictionary(f => f.Key, f => f.Value);
        return string.Join(";", flags.Select(flag =>
            flag + "=" + (values.TryGetValue(flag.ToString(), out var value) && value.Length > 0 ? value : "unset")));
    }
}

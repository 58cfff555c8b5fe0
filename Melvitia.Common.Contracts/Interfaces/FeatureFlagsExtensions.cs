using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Contracts.Interfaces;

public static class FeatureFlagsExtensions
{
    /// <summary>Every flag of IFeatureFlags with its current value, by flag name.</summary>
    public static IEnumerable<KeyValuePair<string, object?>> GetAllFlags(this IFeatureFlags featureFlags) =>
        typeof(IFeatureFlags).GetProperties()
            .Select(property => new KeyValuePair<string, object?>(property.Name, property.GetValue(featureFlags)));
}

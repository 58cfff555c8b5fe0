using System.Collections.Generic;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IFeatureFlagToAnalyticsConverter
{
    /// <summary>The values of <paramref name="flags"/> as one analytics dimension text.</summary>
    string CreateCustomDimensionValue(IFeatureFlags featureFlags, IEnumerable<IFeatureFlags.FeatureFlag> flags);
}

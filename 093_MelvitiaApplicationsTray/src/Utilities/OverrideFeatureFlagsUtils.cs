/*
 * Extension shorthand for reading a boolean override; null means no override value.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    internal static class OverrideFeatureFlagsUtils
    {
        public static bool? GetFeatureFlag(this IOverrideFeatureFlags overrideFeatureFlags, string name)
        {
            return overrideFeatureFlags.GetFeatureFlag<bool>(name);
        }
    }
}

/*
 * Reads feature flags from an execution context's additional instructions.
 */
using Autodesk.DesktopConnector.DataSources.API.Common;
using System.Linq;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.FeatureFlags;

namespace Melvitia.Connector.Forge.Common.Common.Utils
{
    public static class ExtensionMethods
    {
        public static IFeatureFlags GetFeatureFlags(this ExecutionContext executionContext)
        {
            // Picks the first instruction named FeatureFlagsKey, ignoring case. A null context, a
            // null list or no match passes null to Deserialize.
            var featureFlagProperty = executionContext?.AdditionalInstructions?.FirstOrDefault(i => i.Name.Equals("FeatureFlagsKey", System.StringComparison.InvariantCultureIgnoreCase));
            return FeatureFlagUtils.Deserialize(featureFlagProperty?.Value);
        }
    }
}

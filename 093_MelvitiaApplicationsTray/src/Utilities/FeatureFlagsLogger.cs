/*
 * Writes one information-level log entry, tagged as component lifecycle, that lists the feature
 * flags. The constructor checks both arguments and calls the static LogFeatureFlags. That method
 * builds multi-line text: a header line, then one "key = value" line for each pair
 * FeatureFlagUtils.GetAllFlags returns.
 */
using System.Collections.Generic;
using System.Text;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.FeatureFlags;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class FeatureFlagsLogger
    {
        public FeatureFlagsLogger(IFeatureFlags featureFlags, ILogger logger)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(logger, nameof(logger));

            // The class keeps no state, so constructing it is its whole effect, and each new
            // instance logs again.
            LogFeatureFlags(featureFlags, logger);
        }

        private static void LogFeatureFlags(IFeatureFlags featureFlags, ILogger logger)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("IFeatureFlags Feature flags:");

            foreach (KeyValuePair<string, string> flag in FeatureFlagUtils.GetAllFlags(featureFlags))
            {
                stringBuilder.AppendLine(flag.Key + " = " + flag.Value);
            }

            logger.Log(LogType.Information, Tags.ComponentLifecycle, null, stringBuilder.ToString());
        }
    }
}

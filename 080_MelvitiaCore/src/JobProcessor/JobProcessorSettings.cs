using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Creates an instance of job processor settings.
    /// This reads the settings from the feature flags.
    /// </summary>
    public class JobProcessorSettings : IJobProcessorSettings
    {
        /// <summary>
        /// Null when the feature flags give no value. The value is read once here, so later flag
        /// changes are not seen.
        /// </summary>
        public int? JobParallelism { get; }

        public JobProcessorSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            JobParallelism = featureFlags.JobParallelism;
        }
    }
}

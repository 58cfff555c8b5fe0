/*
 * Supplies the diff-record filter's on/off switch by reading the scanning feature flag on every
 * access, so the value is never cached here.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    internal sealed class ScanningDiffRecordFilterOptions : IScanningDiffRecordFilterOptions
    {
        private IFeatureFlags featureFlags;

        public ScanningDiffRecordFilterOptions(IFeatureFlags featureFlags)
        {
            this.featureFlags = featureFlags;
        }

        /// <inheritdoc />
        public bool EnableFiltering => this.featureFlags.UseScanning;
    }
}

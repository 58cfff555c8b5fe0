using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Migrations.BulkChanges
{
    /// <summary>
    /// This internal class is only used as an implementation for <see cref="IBulkChangesMigratorSettings"/>.
    /// </summary>
    internal sealed class BulkChangesMigratorSettings : IBulkChangesMigratorSettings
    {
        public BulkChangesMigratorSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            _featureFlags = featureFlags;
        }

        /// <summary>
        /// With no flag value the threshold is 0, so any unsynced file counts as exceeding it.
        /// </summary>
        public int ScanningBulkChangesMigrateThreshold => _featureFlags.ScanningBulkChangesMigrateThreshold ?? 0;

        private readonly IFeatureFlags _featureFlags;
    }
}

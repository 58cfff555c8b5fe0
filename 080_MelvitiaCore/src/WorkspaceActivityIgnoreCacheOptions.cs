/*
 * Supplies the ignore cache settings, reading its on/off switch from a feature flag each time it
 * is queried.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    internal sealed class WorkspaceActivityIgnoreCacheOptions : IWorkspaceActivityIgnoreCacheOptions
    {
        private readonly IFeatureFlags _featureFlags;

        public WorkspaceActivityIgnoreCacheOptions(IFeatureFlags featureFlags)
        {
            _featureFlags = featureFlags;
        }

        public bool Enabled => _featureFlags.SkipScansFromDcActivity;

        /// <summary>
        /// Skip entries older than two seconds are dropped on the cache's next check.
        /// </summary>
        public TimeSpan AutoRemovalTimeThreshold => TimeSpan.FromSeconds(2);
    }
}

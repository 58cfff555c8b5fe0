/*
 * Passes a feature flag through to the settings interface, so the mediator gets its scanning
 * switch from the feature flags.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
	internal sealed class PathsRequiringScanningTrackerToSyncManagerMediatorSettings : IPathsRequiringScanningTrackerToSyncManagerMediatorSettings
	{
		private readonly IFeatureFlags _featureFlags;

		public PathsRequiringScanningTrackerToSyncManagerMediatorSettings(IFeatureFlags featureFlags)
		{
			Check.IsNotNull(featureFlags, nameof(featureFlags));
			_featureFlags = featureFlags;
		}

		/// <summary>
		/// Reads the flag on every access instead of caching it when the object is built.
		/// </summary>
		public bool UseScanning => _featureFlags.UseScanning;
	}
}

/*
 * Exposes the duplicate-name check level from a feature flag, using 0 when the flag has no value.
 */
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;

namespace Melvitia.Core
{
	internal sealed class WorkspaceScannerSettings : IWorkspaceScannerSettings
	{
		private readonly IFeatureFlags _featureFlags;

		public WorkspaceScannerSettings(IFeatureFlags featureFlags)
		{
			featureFlags.IsNotNull(nameof(featureFlags));
			_featureFlags = featureFlags;
		}

		public int DuplicatePlaceHolderCheckLevel => _featureFlags.AggressiveCheckForDuplicateNamesLevel ?? 0;

	}
}

/*
 * Copies one feature flag into two process-wide static IO settings when an instance is
 * constructed. The instance keeps nothing itself, so construction is its whole effect, and a later
 * instance with another flag value overwrites both settings.
 */
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Common.IO;
using JetBrains.Annotations;

namespace Melvitia.Applications.Tray.Implementations
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnusedMember.Local")]
    sealed internal class AutodeskCommonConfiguration
    {
        [UsedImplicitly]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public AutodeskCommonConfiguration(IFeatureFlags featureFlags)
        {
            var riskeyFeatureEnabled = featureFlags.ExpandEnvironmentVariablesInFileSystemPaths;
            IOSettings.ExpandEnvironmentVariablesInFileSystemPaths = riskeyFeatureEnabled;
            IOSettings.DirectoryIsDescendentOfDefaultForExpandEnvironmentVariables = riskeyFeatureEnabled;
        }
    }
}

/*
 * Exposes naming-standard settings: the enabled flag is read once from the feature flags at
 * construction, so this instance never sees later flag changes, and the folder batch size is a
 * fixed 200.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.RemoteFileSystem.Forma.Utilities
{
    public class NamingStandardSettings : INamingStandardSettings
    {
        private readonly bool _isNamingStandardEnabled;
        public bool IsNamingStandardEnabled => _isNamingStandardEnabled;

        public int FoldersBatchSize => 200;

        public NamingStandardSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            _isNamingStandardEnabled = featureFlags.ISONamingStandardEnabled;
        }
    }
}

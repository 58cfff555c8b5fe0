/*
 * Implements the login settings contract by passing through the shutdown-bypass value from the
 * injected feature flags.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal class LoginManagerSettings : ILoginManagerSettings
    {
        private readonly IFeatureFlags _featureFlags;

        public LoginManagerSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            _featureFlags = featureFlags;
        }

        public bool BypassIdsdkShutdown
        {
            get
            {
                // The value is not cached when the object is built; each read asks the feature
                // flags again.
                return _featureFlags.BypassIdsdkShutdown;
            }
        }
    }
}

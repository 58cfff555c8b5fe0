/*
 * Exposes EnsureExternalProcessAllowed by reading it from the injected configuration settings on
 * each access, so nothing is cached at construction.
 */
using Melvitia.Server.Core.Utils;


namespace Melvitia.Server.Core.Service
{
    internal sealed class MelvitiaServicesFactorySettings : IMelvitiaServicesFactorySettings
    {
        private IConfigurationSettings _iConfigurationSettings;
        public MelvitiaServicesFactorySettings(IConfigurationSettings configurationSettings)
        {
            _iConfigurationSettings = configurationSettings;
        }

        public bool EnsureExternalProcessAllowed => _iConfigurationSettings.EnsureExternalProcessAllowed;
    }
}

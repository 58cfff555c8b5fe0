/*
 * Exposes two static ConfigurationSettings values through the IConfigurationSettings instance
 * interface, reading them again on every property access.
 */
using Melvitia.Server.Core.Utils;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Server.Core.Host
{
    internal sealed class ConfigurationSettingsWrapper : IConfigurationSettings
    {
        public bool EnsureExternalProcessAllowed => ConfigurationSettings.EnsureExternalProcessAllowed;

        public SingleSignOnEnvironment SingleSignOnEnvironment => ConfigurationSettings.SingleSignOnEnvironment;

    }
}

/*
 * Returns the LaunchDarkly key by reading the static ConfigurationSettings value each time it is
 * asked for.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class LaunchDarklyConfiguration : ILaunchDarklyConfiguration
    {
        public string LaunchDarklyKey => ConfigurationSettings.LaunchDarklyKey;
    }
}

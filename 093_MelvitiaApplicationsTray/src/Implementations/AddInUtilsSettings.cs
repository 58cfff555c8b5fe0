/*
 * Resolves the add-in process startup settings once, in the constructor. Each value comes from its
 * feature flag when the flag has a value, and otherwise falls back to the tray configuration
 * setting. The add-in platform is fixed to X64.
 */
using System;
using System.AddIn.Hosting;
using Autodesk.Extensions;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class AddInUtilsSettings : IAddInUtilsSettings
    {
        public AddInUtilsSettings(IFeatureFlags featureFlags, ITrayConfigurationSettings trayConfigurationSettings)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(trayConfigurationSettings, nameof(trayConfigurationSettings));

            // A flag of 30 gives a 30-second timeout. A flag with no value makes the helper return
            // null, so the configured startup timeout is used instead.
            AddInStartupTimeout = GetAddInProcessStartupTimeout(featureFlags) ?? trayConfigurationSettings.AddInProcessStartupTimeout;
            AddInStartupRetries = featureFlags.AddInProcessStartRetryCount ?? trayConfigurationSettings.AddInProcessStartupRetries;
        }

        public Platform AddInPlatform { get; } = Platform.X64;

        public TimeSpan? AddInStartupTimeout { get; }

        public int AddInStartupRetries { get; }

        private static TimeSpan? GetAddInProcessStartupTimeout(IFeatureFlags featureflags)
        {
            var flagValue = featureflags.AddInProcessStartupTimeoutInSeconds;
            // Only an int value converts; a missing flag value yields null so the caller's ??
            // fallback applies.
            return flagValue is int seconds
                ? TimeSpan.FromSeconds(seconds)
                : null;
        }
    }
}

/*
 * Reads administrator policy values from the registry through IRegistryService. Each value is
 * computed once on first access and cached for the life of the instance. Boolean settings count as
 * on when any location they check holds the DWORD 1, so one hive turning a flag on cannot be
 * undone by another. The workspace location prefers the current-user hive, then the local-machine
 * hive, and treats blank strings as absent; a companion property reports which hive supplied it.
 * Registry changes made after a value's first read are not seen by that instance.
 */
using System;
using Melvitia.Common.Utils;
using Autodesk.Extensions;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Microsoft.Win32;

using Melvitia.Common.Utilities;

namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// The hive-order rule for the workspace location appears in two methods. Changing one without
    /// the other would let AdminOverrideWorkspaceLocationType disagree with the location returned.
    /// </summary>
    public class AdministratorSettings : IAdministratorSettings
    {
        /// <summary>
        /// Current settings path. The suppress-update check also reads the legacy path below, while
        /// every other check reads only this one.
        /// </summary>
        private const string SettingsRegistryKey = @"SOFTWARE\Autodesk\Desktop Connector Advanced Settings";
        private const string LegacySettingsRegistryKey = @"SOFTWARE\Autodesk\Desktop Connector\AdvancedSettings";
        private const string DisableScanningKey = "DisableScanning";
        private const string SuppressUpdateCommandAndNotificationsKey = "SuppressUpdateCommandAndNotifications";
        private const string AdminOverrideWorkspaceLocationKey = "WorkspaceLocation";
        private const string EnableProjectSubscriptionImportKey = "EnableProjectSubscriptionImport";

        private readonly IRegistryService _registryService;
        private readonly Lazy<bool> _disableScanning;
        private readonly Lazy<bool> _suppressUpdateCommandAndNotifications;
        private readonly Lazy<string> _adminOverrideWorkspaceLocation;
        private readonly Lazy<ConfigurationSettings.RegistryHiveType> _adminOverrideWorkspaceLocationType;
        private readonly Lazy<bool> _enableProjectSubscriptionImport;

        public AdministratorSettings(IRegistryService registryService)
        {
            // The dependency is checked up front because every Lazy factory below dereferences it.
            Check.IsNotNull(registryService, nameof(registryService));

            _registryService = registryService;
            // In its default thread-safe mode, Lazy<T> runs each check at most once, even under
            // concurrent first reads. An exception thrown by a check is cached and rethrown on
            // later reads.
            _disableScanning = new Lazy<bool>(CheckDisableScanning);
            _suppressUpdateCommandAndNotifications = new Lazy<bool>(CheckSuppressUpdateCommandAndNotifications);
            _adminOverrideWorkspaceLocation = new Lazy<string>(CheckAdminOverrideWorkspaceLocation);
            _adminOverrideWorkspaceLocationType = new Lazy<ConfigurationSettings.RegistryHiveType>(CheckAdminOverrideWorkspaceLocationType);
            _enableProjectSubscriptionImport = new Lazy<bool>(CheckEnableProjectSubscriptionImport);
        }

        public bool DisableScanning
        {
            get { return _disableScanning.Value; }
        }

        public bool SuppressUpdateCommandAndNotifications
        {
            get { return _suppressUpdateCommandAndNotifications.Value; }
        }

        public string AdminOverrideWorkspaceLocation
        {
            get { return _adminOverrideWorkspaceLocation.Value; }
        }

        public ConfigurationSettings.RegistryHiveType AdminOverrideWorkspaceLocationType
        {
            get { return _adminOverrideWorkspaceLocationType.Value; }
        }

        public bool EnableProjectSubscriptionImport
        {
            get { return _enableProjectSubscriptionImport.Value; }
        }

        /// <summary>
        /// Only the exact value 1 turns the flag on. The 0 passed as default, or any other number
        /// such as 2, leaves it off.
        /// </summary>
        private bool CheckDisableScanning()
        {
            var disableScanningHKCU = _registryService.ReadRegistryDWord(Registry.CurrentUser, AdministratorSettings.SettingsRegistryKey, DisableScanningKey, 0);
            var disableScanningHKLM = _registryService.ReadRegistryDWord(Registry.LocalMachine, AdministratorSettings.SettingsRegistryKey, DisableScanningKey, 0);

            return (disableScanningHKCU == 1 || disableScanningHKLM == 1);
        }

        /// <summary>
        /// Same rule as CheckDisableScanning: HKCU holding 0 and HKLM holding 1 gives true.
        /// </summary>
        private bool CheckEnableProjectSubscriptionImport()
        {
            var enableProjectSubscriptionImportHKCU = _registryService.ReadRegistryDWord(Registry.CurrentUser, AdministratorSettings.SettingsRegistryKey, EnableProjectSubscriptionImportKey, 0);
            var enableProjectSubscriptionImportHKLM = _registryService.ReadRegistryDWord(Registry.LocalMachine, AdministratorSettings.SettingsRegistryKey, EnableProjectSubscriptionImportKey, 0);

            return (enableProjectSubscriptionImportHKCU == 1 || enableProjectSubscriptionImportHKLM == 1);
        }


        /// <summary>
        /// Check each registry location.
        ///
        /// NOTE: if a location is missing the value it defaults to 0 (false)
        /// NOTE: if multiple locations specify different values the our preference (value 1) will win.
        /// </summary>
        private bool CheckSuppressUpdateCommandAndNotifications()
        {
            // The first two reads use the overload without a hive argument, so IRegistryService
            // decides which hive they read; the other two name LocalMachine explicitly.
            var suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKCU = _registryService.ReadRegistryDWord(AdministratorSettings.SettingsRegistryKey, SuppressUpdateCommandAndNotificationsKey, 0);
            // The legacy path is checked alongside the current one, so a 1 left under the old key
            // still suppresses updates.
            var suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKCULegacy = _registryService.ReadRegistryDWord(LegacySettingsRegistryKey, SuppressUpdateCommandAndNotificationsKey, 0);
            var suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKLM = _registryService.ReadRegistryDWord(Registry.LocalMachine, AdministratorSettings.SettingsRegistryKey, SuppressUpdateCommandAndNotificationsKey, 0);
            var suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKLMLegacy = _registryService.ReadRegistryDWord(Registry.LocalMachine, LegacySettingsRegistryKey, SuppressUpdateCommandAndNotificationsKey, 0);
            return suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKCU == 1 ||
                   suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKCULegacy == 1 ||
                   suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKLM == 1 ||
                   suppressHighPriorityUpdateNotificationsForUserDesiredCuAndLaterVersionsHKLMLegacy == 1;
        }

        private string CheckAdminOverrideWorkspaceLocation()
        {
            // With an empty-string default, a missing value ends up as null after the whitespace
            // check below.
            var adminOverrideWorkspaceLocationHKCU = _registryService.ReadRegistryString(Registry.CurrentUser, AdministratorSettings.SettingsRegistryKey, AdminOverrideWorkspaceLocationKey, "");
            var adminOverrideWorkspaceLocationHKLM = _registryService.ReadRegistryString(Registry.LocalMachine, AdministratorSettings.SettingsRegistryKey, AdminOverrideWorkspaceLocationKey, "");

            // Treat empty and null strings the same
            adminOverrideWorkspaceLocationHKCU = string.IsNullOrWhiteSpace(adminOverrideWorkspaceLocationHKCU) ? null : adminOverrideWorkspaceLocationHKCU;
            adminOverrideWorkspaceLocationHKLM = string.IsNullOrWhiteSpace(adminOverrideWorkspaceLocationHKLM) ? null : adminOverrideWorkspaceLocationHKLM;

            // User location overrides Machine location that overrides defaults.
            var result = adminOverrideWorkspaceLocationHKCU ?? adminOverrideWorkspaceLocationHKLM;

            // Example: HKCU holds only spaces and HKLM holds %ProgramData%\WS. HKCU becomes null,
            // so the HKLM value wins and is expanded below.
            if (result != null)
            {
                // Variables are expanded only here, after the hive is chosen.
                // Environment.ExpandEnvironmentVariables leaves unknown variable references as
                // literal text.
                return Environment.ExpandEnvironmentVariables(result);
            }

            // Null, not an empty string, signals that no administrator override exists.
            return null;
        }

        /// <summary>
        /// Re-reads both values instead of sharing CheckAdminOverrideWorkspaceLocation's work. It
        /// applies the same blank-as-absent and user-before-machine rule, so the reported hive
        /// matches the chosen location.
        /// </summary>
        private ConfigurationSettings.RegistryHiveType CheckAdminOverrideWorkspaceLocationType()
        {
            var adminOverrideWorkspaceLocationHKCU = _registryService.ReadRegistryString(Registry.CurrentUser, AdministratorSettings.SettingsRegistryKey, AdminOverrideWorkspaceLocationKey, "");
            var adminOverrideWorkspaceLocationHKLM = _registryService.ReadRegistryString(Registry.LocalMachine, AdministratorSettings.SettingsRegistryKey, AdminOverrideWorkspaceLocationKey, "");

            // Treat empty and null strings the same
            adminOverrideWorkspaceLocationHKCU = string.IsNullOrWhiteSpace(adminOverrideWorkspaceLocationHKCU) ? null : adminOverrideWorkspaceLocationHKCU;
            adminOverrideWorkspaceLocationHKLM = string.IsNullOrWhiteSpace(adminOverrideWorkspaceLocationHKLM) ? null : adminOverrideWorkspaceLocationHKLM;

            // User location overrides Machine location that overrides defaults.
            if (adminOverrideWorkspaceLocationHKCU != null)
            {
                return ConfigurationSettings.RegistryHiveType.HKCU;
            }

            if (adminOverrideWorkspaceLocationHKLM != null)
            {
                return ConfigurationSettings.RegistryHiveType.HKLM;
            }

            // Neither hive has a non-blank value, matching a null AdminOverrideWorkspaceLocation.
            return ConfigurationSettings.RegistryHiveType.None;
        }
    }
}

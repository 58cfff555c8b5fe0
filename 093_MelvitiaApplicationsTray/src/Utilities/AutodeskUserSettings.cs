/*
 * Stores per-user settings as properties added at run time to the application Settings. Each key
 * is built by prefixing the signed-in user's id to a fixed suffix. When no user id is available,
 * getters return a default and setters do nothing. Before reading or writing, a missing property
 * is created, saved and reloaded, and it is seeded from a previous value in the user config file
 * if one is found. Every write ends with a save through ISettingsSaver.
 */
using System;
using System.Configuration;
using System.Linq;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.Interfaces;
using Settings = Melvitia.Applications.Tray.Properties.Settings;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// This class is a wrapper around the <see cref="Settings"/> <see cref="ApplicationSettingsBase"/>,
    /// and should always be used in place of calling directly to the .settings file.
    ///
    /// For the <see cref="Settings"/> class to work as expected, it should ONLY be used within this <see cref="AutodeskUserSettings"/>
    /// wrapper, as any updates to the properties may not be reflected in other parts of the application.
    /// </summary>
    internal sealed class AutodeskUserSettings : IAutodeskUserSettings, IUserSettingsManager
    {
        private readonly ILoginManager _loginManager;
        private readonly ISettingsSaver _settingsSaver;
        private readonly IUserConfigFile _userConfigFile;

        /// <summary>
        /// Because nameof is used here, renaming the WelcomeDialogHasBeenShown property changes the
        /// stored key suffix, and values saved under the old key are no longer found.
        /// </summary>
        internal const string welcomeDialogHasBeenShownText = nameof(WelcomeDialogHasBeenShown);

        // DO NOT CHANGE THE BELOW VALUES!!!  Doing so will cause us to lose users' saved settings
        internal const string SelectedDriveIdText = "SelectedDriveId";

        public AutodeskUserSettings(
            ILoginManager loginManager,
            ISettingsSaver settingsSaver,
            IUserConfigFile userConfigFile)
        {
            _loginManager = loginManager;
            _settingsSaver = settingsSaver;
            _userConfigFile = userConfigFile;
        }

        /// <summary>
        /// Returns false when no user is signed in. Otherwise it creates the per-user entry with
        /// default false if the entry is missing, then parses its stored text.
        /// </summary>
        public bool WelcomeDialogHasBeenShown
        {
            get
            {
                if (!TryResolveSettingName(welcomeDialogHasBeenShownText, out string settingName))
                {
                    return false;
                }

                EnsureSettingExists(settingName, false);

                return GetBooleanValue(settingName);
            }
            set
            {
                if (!TryResolveSettingName(welcomeDialogHasBeenShownText, out string settingName))
                {
                    return;
                }

                EnsureSettingExists(settingName, false);

                UpdateValue(settingName, value);
            }
        }

        /// <summary>
        /// Follows the same pattern as WelcomeDialogHasBeenShown, with Guid.Empty as both the
        /// default value and the value returned when no user is signed in.
        /// </summary>
        public Guid SelectedDriveId
        {
            get
            {
                if (!TryResolveSettingName(SelectedDriveIdText, out string settingName))
                {
                    return Guid.Empty;
                }

                EnsureSettingExists(settingName, Guid.Empty);

                return GetGuidValue(settingName);
            }
            set
            {
                if (!TryResolveSettingName(SelectedDriveIdText, out string settingName))
                {
                    return;
                }

                EnsureSettingExists(settingName, Guid.Empty);

                UpdateValue(settingName, value);
            }
        }

        /// <summary>
        /// Builds the key as userId + "_" + suffix; for example, user id "u42" with suffix
        /// "SelectedDriveId" gives "u42_SelectedDriveId". A null or empty UserId makes this return
        /// false with an empty name.
        /// </summary>
        private bool TryResolveSettingName(string settingNameSuffix, out string settingName)
        {
            string userId = _loginManager.UserId;

            if (string.IsNullOrEmpty(userId))
            {
                settingName = string.Empty;
                return false;
            }

            settingName = userId + "_" + settingNameSuffix;
            return true;
        }

        /// <summary>
        /// Does nothing if the property already exists. Otherwise it adds the property with the
        /// given default and then copies any value for the same name found by the user config file,
        /// which carries earlier saved values into the new property.
        /// </summary>
        private void EnsureSettingExists<T>(
            string settingName,
            T defaultValue) where T : struct
        {
            if (Exists(settingName))
            {
                return;
            }

            Create(settingName, defaultValue);

            if (_userConfigFile.TryGetPreviousValue(settingName, out T previousValue))
            {
                UpdateValue(settingName, previousValue);
            }
        }

        /// <summary>
        /// For a name that does not exist yet, the value is stored as the new property's
        /// DefaultValue instead of being assigned. For an existing name, the value is written and
        /// saved.
        /// </summary>
        public void AddOrUpdate<T>(string userSettingName, T value)
        {
            if (!Exists(userSettingName))
            {
                Create(userSettingName, value);
                return;
            }

            UpdateValue(userSettingName, value);
        }

        /// <summary>
        /// Scans the registered properties for a case-sensitive match on the full name.
        /// </summary>
        private static bool Exists(string userSettingName)
        {
            return Settings.Default.Properties.Cast<SettingsProperty>().Any(prop => prop.Name == userSettingName);
        }

        /// <summary>
        /// Writing to a name that is not registered is silently ignored, so callers must create the
        /// property first.
        /// </summary>
        private void UpdateValue<T>(string userSettingName, T value)
        {
            if (!Exists(userSettingName))
            {
                return;
            }

            Settings.Default[userSettingName] = value;
            _settingsSaver.Save();
        }

        /// <summary>
        /// The new property is user-scoped, serialized as a string and bound to the
        /// LocalFileSettingsProvider. A name that is already registered is left as it is.
        /// </summary>
        private void Create<T>(string nameofProperty, T defaultValue)
        {
            if (Exists(nameofProperty))
            {
                return;
            }

            var newUserSettingsProperty = new SettingsProperty(nameofProperty)
            {
                Provider = Settings.Default.Providers["LocalFileSettingsProvider"],
                PropertyType = typeof(T),
                DefaultValue = defaultValue,
                SerializeAs = SettingsSerializeAs.String
            };

            newUserSettingsProperty.Attributes.Add(
                typeof(UserScopedSettingAttribute),
                new UserScopedSettingAttribute());

            AddNewSettingToProperties(newUserSettingsProperty);
        }

        private void AddNewSettingToProperties(SettingsProperty newUserSettingsProperty)
        {
            Settings.Default.Properties.Add(newUserSettingsProperty);
            Reload();
        }

        // Settings.Default does not dynamically load new properties and values,
        // so we must reload after every change.
        // The reason that we use a separate class is so we can mock this functionality,
        // because Save() tries to access local resources, which we can't mock.
        private void Reload()
        {
            _settingsSaver.Save();
            _userConfigFile.Reload();
        }

        /// <summary>
        /// Returns false when the property is missing, when its text is empty, or when its text
        /// does not parse as a boolean.
        /// </summary>
        private static bool GetBooleanValue(string userSettingName)
        {
            if (Exists(userSettingName))
            {
                var stringVersion = Settings.Default[userSettingName].ToString();
                if (!string.IsNullOrEmpty(stringVersion))
                {
                    return bool.TryParse(stringVersion, out bool result) && result;
                }
            }

            return false;
        }

        private static Guid GetGuidValue(string userSettingName)
        {
            if (Exists(userSettingName))
            {
                var stringVersion = Settings.Default[userSettingName].ToString();
                if (!string.IsNullOrEmpty(stringVersion))
                {
                    // A stored string that is not a valid GUID makes Guid.Parse throw a
                    // FormatException, unlike the boolean reader.
                    return Guid.Parse(stringVersion);
                }
            }

            return Guid.Empty;
        }
    }
}

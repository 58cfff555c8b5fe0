/*
 * Backs the namespace-extension property toggle with the application's saved settings. Each set
 * writes the value and saves it immediately. It then raises SettingsUpdated, so listeners only
 * ever see a value that has already been persisted.
 */
using System;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Utilities.Configurations
{
    internal class NseSettings: INseSettings
    {
        public bool ShowFullProperties
        {
            get => Settings.Default.ShowNamespaceExtensionProperties;

            set
            {
                Settings.Default.ShowNamespaceExtensionProperties = value;
                Settings.Default.Save();
                SettingsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> SettingsUpdated;
    }
}

/*
 * Wraps the ShowHomeScreenOnJobFailure setting. Its setter writes the value, saves it through
 * ISettingsSaver and then raises SettingsUpdated, so listeners see the saved value. The event
 * fires even when the new value equals the old one.
 */
using System;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// This class is a simple wrapper around the .settings file value for ShowHomeScreenOnJobFailure.
    /// </summary>
    internal sealed class ShowHomeScreenOnJobFailureSettings : IShowHomeScreenOnJobFailureSettings
    {
        private readonly ISettingsSaver _settingsSaver;

        public ShowHomeScreenOnJobFailureSettings(ISettingsSaver settingsSaver)
        {
            _settingsSaver = settingsSaver;
        }

        public event EventHandler<EventArgs>? SettingsUpdated;

        public bool Enabled
        {
            get => Settings.Default.ShowHomeScreenOnJobFailure;
            set
            {
                Settings.Default.ShowHomeScreenOnJobFailure = value;
                _settingsSaver.Save();
                SettingsUpdated?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }
}

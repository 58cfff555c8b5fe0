using System;
using System.Configuration;
using System.IO;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Saves the tray's user settings (Settings.Default); a save that fails raises SaveSettingsFailure
    /// instead of throwing.
    /// </summary>
    internal sealed class SettingsSaver : ISettingsSaver
    {
        public event Action? SaveSettingsFailure;

        public void Save()
        {
            try
            {
                Settings.Default.Save();
            }
            catch (Exception e) when (e is ConfigurationErrorsException || e is IOException || e is UnauthorizedAccessException)
            {
                SaveSettingsFailure?.Invoke();
            }
        }
    }
}

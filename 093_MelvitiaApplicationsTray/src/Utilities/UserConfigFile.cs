using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using Melvitia.Applications.Tray.Properties;

#nullable enable

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// The per-user configuration file that holds the tray's Settings.Default.
    /// </summary>
    internal sealed class UserConfigFile : IUserConfigFile
    {
        private static string FilePath =>
            ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;

        public void Save() => Settings.Default.Save();

        public void Reload() => Settings.Default.Reload();

        public void EnsureReadable()
        {
            try
            {
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (ConfigurationErrorsException e) when (e.Filename != null)
            {
                Autodesk.Common.IO.File.SafeDelete(e.Filename);
            }
        }

        public void UpgradeIfNeeded()
        {
            if (!Settings.Default.CallUpgrade)
            {
                return;
            }

            Settings.Default.Upgrade();
            Settings.Default.CallUpgrade = false;
            Settings.Default.Save();
        }

        public bool TryGetPreviousValue<T>(string settingName, out T value) where T : struct
        {
            value = default;
            object? previous;
            try
            {
                previous = Settings.Default.GetPreviousVersion(settingName);
            }
            catch (Exception e) when (e is ConfigurationErrorsException || e is SettingsPropertyNotFoundException)
            {
                return false;
            }

            if (previous is T typed)
            {
                value = typed;
                return true;
            }

            if (previous?.ToString() is { Length: > 0 } text
                && TypeDescriptor.GetConverter(typeof(T)) is { } converter && converter.CanConvertFrom(typeof(string)))
            {
                try
                {
                    value = (T)converter.ConvertFromString(null, CultureInfo.InvariantCulture, text)!;
                    return true;
                }
                catch (Exception e) when (e is FormatException || e is NotSupportedException || e is ArgumentException)
                {
                    return false;
                }
            }

            return false;
        }

        public bool Delete(bool sendToRecycleBin = false)
        {
            TryClearReadOnlyAndHiddenAttributes();
            return Autodesk.Common.IO.File.SafeDelete(FilePath, sendToRecycleBin);
        }

        public bool TryClearReadOnlyAndHiddenAttributes()
        {
            try
            {
                string path = FilePath;
                if (!File.Exists(path))
                {
                    return false;
                }

                File.SetAttributes(path, File.GetAttributes(path) & ~(FileAttributes.ReadOnly | FileAttributes.Hidden));
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ConfigurationErrorsException)
            {
                return false;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JALVIREX.Common.Contracts;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// The appSettings section (add key/value) of a .NET configuration file; a missing file or key reads as no value.
    /// </summary>
    public class ConfigurationBasedAppSettings : IAppSettings
    {
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ConfigurationBasedAppSettings(string configurationFileFullPath)
        {
            if (string.IsNullOrEmpty(configurationFileFullPath) || !File.Exists(configurationFileFullPath))
                return;
            var appSettings = XDocument.Load(configurationFileFullPath).Root?.Element("appSettings");
            if (appSettings == null)
                return;
            foreach (var element in appSettings.Elements())
            {
                var key = (string)element.Attribute("key");
                if (element.Name.LocalName == "clear")
                    _settings.Clear();
                else if (key == null)
                    continue;
                else if (element.Name.LocalName == "add")
                    _settings[key] = (string)element.Attribute("value");
                else if (element.Name.LocalName == "remove")
                    _settings.Remove(key);
            }
        }

        public bool VerboseLogging => bool.TryParse(GetOptionalAppSettingValue(nameof(VerboseLogging)), out bool verbose) && verbose;

        public IEnumerable<string> GetAllKeys() => _settings.Keys.ToList();

        public string GetAppSettingValue(string key) => GetOptionalAppSettingValue(key);

        public string GetOptionalAppSettingValue(string key) => _settings.TryGetValue(key, out var value) ? value : null;
    }
}

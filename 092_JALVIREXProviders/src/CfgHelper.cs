/*
 * Builds typed setting descriptors for one named setting by reading keys formed from the setting
 * name plus a suffix such as ".ReadOnly", ".Default", ".Options", ".Minimum" or ".Maximum" from
 * the injected app settings, then passing the parsed values to the factory. Each Create method
 * parses on its own. When a key is missing or unparsable, it falls back to a fixed value instead
 * of throwing. The class holds no state beyond its two dependencies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// CfgHelper can be use to dynamically create AddIn cfg for a specific settings
    /// </summary>
    internal sealed class CfgHelper : ICfgHelper
    {
        /// <summary>
        /// Neither dependency is null-checked, so a null only shows up when a Create method first
        /// uses it.
        /// </summary>
        private IAppSettings _appSettings;
        private IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;

        public CfgHelper(IAppSettings appSettings, IFileOperationProviderTypesFactory fileOperationProviderTypesFactory)
        {
            this._appSettings = appSettings;
            this._fileOperationProviderTypesFactory = fileOperationProviderTypesFactory;
        }

        /// <summary>
        /// Creates the bool cfg.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public IBoolCfg CreateBoolCfg(string settingName)
        {
            // A missing or unparsable value leaves the out variable false, so ReadOnly and Default
            // both fall back to false; bool.TryParse ignores case, so "TRUE" parses.
            bool.TryParse(_appSettings.GetAppSettingValue($"{settingName}.ReadOnly"), out var isReadOnly);
            bool.TryParse(_appSettings.GetAppSettingValue($"{settingName}.Default"), out var defaultValue);

            List<bool> options = new List<bool>();
            string optionsString = _appSettings.GetAppSettingValue($"{settingName}.Options");
            // Only a missing key takes the fallback; an empty value still splits into one empty
            // item, which fails to parse and yields a single false option.
            if (optionsString != null)
            {
                foreach (string str in optionsString.Split(new[] { ',' }))
                {
                    // Invalid items become false rather than being skipped, so "true,yes" gives
                    // true and false.
                    bool.TryParse(str, out bool b);
                    options.Add(b);
                }
            }
            else
            {
                options.AddRange(new[] { true, false });
            }

            // Distinct drops repeats such as those in "true,true", and the parsed default is
            // passed as both the second and the fourth argument.
            return _fileOperationProviderTypesFactory.CreateBoolCfg(
                options.Distinct().ToList(),
                defaultValue,
                isReadOnly,
                defaultValue);
        }

        /// <summary>
        /// Creates the enable status cfg.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public IEnabledStatusCfg CreateEnableStatusCfg(string settingName)
        {
            bool.TryParse(_appSettings.GetAppSettingValue($"{settingName}.ReadOnly"), out var isReadOnly);
            // Parsing ignores case, so "false" matches EnabledStatus.False; a missing or unknown
            // value falls back to True.
            if (!Enum.TryParse(_appSettings.GetAppSettingValue($"{settingName}.Default"), true, out EnabledStatus defaultValue))
            {
                defaultValue = EnabledStatus.True;
            }

            List<EnabledStatus> options = new List<EnabledStatus>();
            string optionsString = this._appSettings.GetAppSettingValue($"{settingName}.Options");
            if (optionsString != null)
            {
                foreach (string str in optionsString.Split(new[] { ',' }))
                {
                    if (!Enum.TryParse(str, true, out EnabledStatus b))
                    {
                        b = EnabledStatus.False;
                    }
                    options.Add(b);
                }
            }
            else
            {
                // The fallback list holds False twice; Distinct below reduces it to False then
                // True.
                options.AddRange(new[] { EnabledStatus.False, EnabledStatus.True, EnabledStatus.False});
            }

            return this._fileOperationProviderTypesFactory.CreateEnabledStatusCfg(
                options.Distinct().ToList(),
                defaultValue,
                isReadOnly,
                defaultValue);
        }

        /// <summary>
        /// Creates the integer cfg.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public IIntegerCfg CreateIntegerCfg(string settingName)
        {
            bool.TryParse(this._appSettings.GetAppSettingValue($"{settingName}.ReadOnly"), out var isReadOnly);
            // Each bound and the default fall back to 1 independently, so with no keys set the
            // range is 1 to 1 with default 1, while Minimum "0" with Maximum missing gives 0 to 1.
            if (!int.TryParse(this._appSettings.GetAppSettingValue($"{settingName}.Maximum"), out var maximum))
            {
                maximum = 1;
            }

            if (!int.TryParse(this._appSettings.GetAppSettingValue($"{settingName}.Minimum"), out var minimum))
            {
                minimum = 1;
            }

            if (!int.TryParse(this._appSettings.GetAppSettingValue($"{settingName}.Default"), out var defaultValue))
            {
                defaultValue = 1;
            }

            return this._fileOperationProviderTypesFactory.CreateIntegerCfg(minimum, maximum, defaultValue, isReadOnly, defaultValue);
        }

        /// <summary>
        /// Creates the processes type cfg.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public IProcessesTypeCfg CreateProcessesTypeCfg(string settingName)
        {
            bool.TryParse(this._appSettings.GetAppSettingValue($"{settingName}.ReadOnly"), out var isReadOnly);
            // A missing or unknown default falls back to ProcessesType.Single, as do unparsable
            // option items below.
            if (!Enum.TryParse(this._appSettings.GetAppSettingValue($"{settingName}.Default"), true, out ProcessesType defaultValue))
            {
                defaultValue = ProcessesType.Single;
            }

            List<ProcessesType> options = new List<ProcessesType>();
            string optionsString = this._appSettings.GetAppSettingValue($"{settingName}.Options");
            if (optionsString != null)
            {
                foreach (string str in optionsString.Split(new[] { ',' }))
                {
                    if (!Enum.TryParse(str, true, out ProcessesType b))
                    {
                        b = ProcessesType.Single;
                    }
                    options.Add(b);
                }
            }
            else
            {
                options.AddRange(new[] { ProcessesType.Single, ProcessesType.PerInstance});
            }

            return this._fileOperationProviderTypesFactory.CreateProcessesTypeCfg(
                options.Distinct().ToList(),
                defaultValue,
                isReadOnly,
                defaultValue);
        }

        /// <summary>
        /// Creates the extensions strings cfg.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public IStringsCfg CreateExtensionsStringsCfg(string settingName)
        {
            List<string> cfgDefaultOptionValues = new List<string>();
            // The Default value is a comma list of extensions; each item is lowercased with the
            // current culture, trimmed, stripped of leading asterisks and added once, so "*.DWG,
            // .dwg,*.dxf" gives ".dwg" and ".dxf".
            string cfgDefaultValue = this._appSettings.GetAppSettingValue($"{settingName}.Default");
            if (!string.IsNullOrWhiteSpace(cfgDefaultValue))
            {
                foreach (string str in cfgDefaultValue.Split(','))
                {
                    string optionValue = str.ToLower(CultureInfo.CurrentCulture).Trim();
                    // Trimming happens before the asterisk is removed, so a wildcard preceded by
                    // spaces is still stripped.
                    optionValue = optionValue.TrimStart(new[] { '*' });
                    if (!cfgDefaultOptionValues.Contains(optionValue))
                    {
                        cfgDefaultOptionValues.Add(optionValue);
                    }
                }
            }

#pragma warning disable CA1806 // Do not ignore method results
            bool.TryParse(this._appSettings.GetAppSettingValue($"{settingName}.ReadOnly"), out var readOnly);
#pragma warning restore CA1806 // Do not ignore method results
            // The same list serves as both the allowed options and the default, so without a
            // Default key both are empty.
            return this._fileOperationProviderTypesFactory.CreateStringsCfg(
                cfgDefaultOptionValues, readOnly, cfgDefaultOptionValues);
        }
    }
}

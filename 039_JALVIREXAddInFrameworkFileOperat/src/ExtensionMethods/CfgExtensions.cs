/*
 * Builds typed configuration values from app settings named after a base setting name plus a
 * suffix such as ".ReadOnly", ".Default", ".Options", ".Minimum" or ".Maximum". A missing or
 * unparsable setting falls back to a fixed value instead of failing. The result is then passed to
 * the BoolCfg, IntegerCfg or EnabledStatusCfg constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ExtensionMethods
{
    internal static class CfgExtensions
    {
        /// <summary>
        /// For "X.Default" = "true" with no "X.Options", the result offers [true, false] with
        /// default true; ReadOnly and Default each fall back to false.
        /// </summary>
        internal static BoolCfg CreateBoolCfg(this ProviderConfiguration pCfg, string settingName)
        {
            if (!bool.TryParse(pCfg.GetAppSettingValue($"{settingName}.ReadOnly"), out bool readOnly))
            {
                readOnly = false;
            }

            if (!bool.TryParse(pCfg.GetAppSettingValue($"{settingName}.Default"),
                out bool defaultValue))
            {
                defaultValue = false;
            }

            var options = new List<bool>();
            // Any non-null string takes this branch, including an empty one, which splits into a
            // single empty item that fails to parse and becomes one false option.
            if (pCfg.GetAppSettingValue($"{settingName}.Options") is string optionsSource)
            {
                foreach (var item in optionsSource.Split(','))
                {
                    if (!bool.TryParse(item, out bool opt))
                    {
                        opt = false;
                    }

                    options.Add(opt);
                }
            }
            else
            {
                // No Options setting at all offers both boolean values.
                options.AddRange(new List<bool> { true, false });
            }

            // Distinct drops repeats, so "true,false,True" gives [true, false]; the parsed default
            // is used for two constructor arguments.
            return new BoolCfg(options.Distinct().ToList(), defaultValue, readOnly, defaultValue);
        }

        internal static IntegerCfg CreateIntegerCfg(this ProviderConfiguration pCfg, string settingName)
        {
            if (!bool.TryParse(pCfg.GetAppSettingValue($"{settingName}.ReadOnly"), out bool readOnly))
            {
                readOnly = false;
            }

            // Shared fallback for each bound and the default, so with none of the three settings
            // present, minimum, maximum and default are all 1.
            const int defValue = 1;

            if (!int.TryParse(pCfg.GetAppSettingValue($"{settingName}.Maximum"), out int maximum))
            {
                maximum = defValue;
            }

            if (!int.TryParse(pCfg.GetAppSettingValue($"{settingName}.Minimum"), out int minimum))
            {
                minimum = defValue;
            }

            if (!int.TryParse(pCfg.GetAppSettingValue($"{settingName}.Default"), out int defaultValue))
            {
                defaultValue = defValue;
            }

            // Each value falls back on its own, so "X.Minimum" = "0" alone gives minimum 0,
            // maximum 1 and default 1.
            return new IntegerCfg(minimum, maximum, defaultValue, readOnly, defaultValue);
        }

        internal static EnabledStatusCfg CreateEnableStatusCfg(this ProviderConfiguration pCfg, string settingName)
        {
            if (!bool.TryParse(pCfg.GetAppSettingValue($"{settingName}.ReadOnly"), out bool readOnly))
            {
                readOnly = false;
            }

            if (!Enum.TryParse(pCfg.GetAppSettingValue($"{settingName}.Default"),
                ignoreCase: true, out EnabledStatus defValue))
            {
                defValue = EnabledStatus.True;
            }

            var options = new List<EnabledStatus>();
            // Unlike the boolean case, an empty Options string counts as absent and gets the full
            // default set.
            if (pCfg.GetAppSettingValue($"{settingName}.Options") is string { Length: > 0 } optionsSource)
            {
                foreach (var item in optionsSource.Split(','))
                {
                    // An unrecognised option becomes False, so "Never,bogus" yields [Never,
                    // False].
                    if (!Enum.TryParse(item, ignoreCase: true, out EnabledStatus opt))
                    {
                        opt = EnabledStatus.False;
                    }

                    options.Add(opt);
                }
            }
            else
            {
                options.AddRange(new List<EnabledStatus>()
                {
                    EnabledStatus.False,
                    EnabledStatus.True,
                    EnabledStatus.Never
                });
            }

            return new EnabledStatusCfg(options.Distinct().ToList(), defValue, readOnly, defValue);
        }
    }
}

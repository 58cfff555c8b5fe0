/*
 * Reads provider settings from application settings and exposes them as typed config structs.
 * ProviderConfiguration owns the settings source and builds three section objects, each holding a
 * reference back to it. ProviderConfig builds a new struct from keys under "Provider." on every
 * property read, so each value reflects the settings at that moment, and it serves the same values
 * through the contract interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Common.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ExtensionMethods;
using IProviderConfig = JALVIREX.Providers.Contracts.IProviderConfig;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    public class ProviderConfiguration
    {
        /// <summary>
        /// Taken from ServiceCollection when the instance is created and kept for its lifetime.
        /// </summary>
        private IAppSettings AppSettings { get; } = ServiceCollection.AppSettings;

        public ProviderConfiguration()
        {
            // Each section keeps this instance, so all three sections share one settings source.
            Provider = new ProviderConfig(this);
            ReferenceService = new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig(this);
            FilePropertyService = new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceConfig(this);
        }

        public ProviderConfig Provider { get; }

        public JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig ReferenceService { get; }

        public JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceConfig FilePropertyService { get; }

        public string GetAppSettingValue(string key)
        {
            // A missing optional setting becomes an empty string, so callers parse "" instead of
            // handling null. For example, Boolean.TryParse("") fails and the caller falls back to
            // its own default.
            return AppSettings.GetOptionalAppSettingValue(key) ?? "";
        }

        public class ProviderConfig : IProviderConfig
        {
            private readonly ProviderConfiguration _cfg;

            internal ProviderConfig(ProviderConfiguration cfg)
            {
                _cfg = cfg;
            }

            public EnabledStatusCfg Enabled
            {
                get { return _cfg.CreateEnableStatusCfg("Provider.Enabled"); }
            }

            public IntegerCfg Instances
            {
                get { return _cfg.CreateIntegerCfg("Provider.Instances"); }
            }

            public ProcessesTypeCfg Processes
            {
                get
                {
                    bool readOnly;
                    // An absent or unparsable value leaves the setting writable.
                    if (!Boolean.TryParse(_cfg.GetAppSettingValue("Provider.Processes.ReadOnly"), out readOnly))
                        readOnly = false;

                    ProcessesType processType;
                    // Case is ignored, so "single" matches Single. An absent or unknown name gives
                    // PerInstance.
                    if (!Enum.TryParse(_cfg.GetAppSettingValue("Provider.Processes.Default"), true, out processType))
                        processType = ProcessesType.PerInstance;

                    var processCfgOptions = new List<ProcessesType>();
                    string processCfgOptionsString = _cfg.GetAppSettingValue("Provider.Processes.Options");
                    if (!string.IsNullOrEmpty(processCfgOptionsString))
                    {
                        // Each comma-separated entry is parsed on its own. An unknown entry
                        // becomes PerInstance instead of being dropped.
                        foreach (string processTypeString in processCfgOptionsString.Split(','))
                        {
                            ProcessesType optionType;
                            if (!Enum.TryParse(processTypeString, true, out optionType))
                                optionType = ProcessesType.PerInstance;

                            processCfgOptions.Add(optionType);
                        }
                    }
                    else
                    {
                        // When no options are set, both PerInstance and Single are offered.
                        processCfgOptions.AddRange(new[] { ProcessesType.PerInstance, ProcessesType.Single });
                    }

                    // Distinct removes repeats and keeps first-seen order. For example,
                    // "PerInstance,Foo,Single" parses to PerInstance, PerInstance, Single and
                    // reduces to PerInstance, Single. Value and default are both the parsed
                    // default, because no separate current-value setting is read.
                    return new ProcessesTypeCfg(
                        options: processCfgOptions.Distinct().ToList(),
                        value: processType,
                        readOnly: readOnly,
                        @default: processType);
                }
            }

            public BoolCfg LoadOnDemand
            {
                get { return _cfg.CreateBoolCfg("Provider.LoadOnDemand"); }
            }

            public BoolCfg ShowAboutInfo
            {
                get { return _cfg.CreateBoolCfg("Provider.ShowAboutInfo"); }
            }

            public IntegerCfg UnloadAfterMinutesOfInactivity
            {
                get { return _cfg.CreateIntegerCfg("Provider.UnloadAfterMinutesofInactivity"); }
            }

            /// <summary>
            /// Each contract member returns the same newly built struct, boxed as its interface.
            /// </summary>
            AddIns.Contracts.IEnabledStatusCfg IProviderConfig.Enabled => Enabled;

            AddIns.Contracts.IIntegerCfg IProviderConfig.Instances => Instances;

            AddIns.Contracts.IProcessesTypeCfg IProviderConfig.Processes => Processes;

            AddIns.Contracts.IBoolCfg IProviderConfig.LoadOnDemand => LoadOnDemand;

            AddIns.Contracts.IBoolCfg IProviderConfig.ShowAboutInfo => ShowAboutInfo;

            AddIns.Contracts.IIntegerCfg IProviderConfig.UnloadAfterMinutesOfInactivity => UnloadAfterMinutesOfInactivity;
        }
    }
}

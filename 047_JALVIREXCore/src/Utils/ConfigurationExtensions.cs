using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts;
using JALVIREX.Core.Configuration.Currencies;
using Serializer = JALVIREX.Core.Configuration.Serializer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Core.Utils
{
    using BoolCfg = JALVIREX.Core.Configuration.Currencies.BoolCfg;
    using EnabledStatusCfg = JALVIREX.Core.Configuration.Currencies.EnabledStatusCfg;
    using IntegerCfg = JALVIREX.Core.Configuration.Currencies.IntegerCfg;
    using ProcessesTypeCfg = JALVIREX.Core.Configuration.Currencies.ProcessesTypeCfg;
    using StringsCfg = JALVIREX.Core.Configuration.Currencies.StringsCfg;

    #region Class
    /// <summary>
    /// Extension methods for JALVIREX provider configuration.
    /// </summary>
    internal static class ConfigurationExtensions
    {
        #region Module Interface
        /// <summary>
        /// Create serializable configuration from current <see cref="FileOperationProviderConfiguration"/> instance.
        /// </summary>
        /// <returns>Provider's serializable configuration.</returns>
        public static Serializer.ProviderCfg ConvertToSerializableCfg(this FileOperationProviderConfiguration config)
        {
            // Builds a snapshot of the current values only. Every wrapped setting is read through
            // .Value, so this is meant to run after ConsolidateData has settled each value against
            // its limits.
            List<Serializer.ProviderPropertyCfg> propList = new List<Serializer.ProviderPropertyCfg>();
            Serializer.ReferencesCfg referenceCfg = null;
            Serializer.FilePropertiesCfg fileCfg = null;

            if (config.Properties != null)
            {
                foreach (var prop in config.Properties)
                    propList.Add(new Serializer.ProviderPropertyCfg(prop.Name, prop.Id, prop.Value));
            }

            // A null reference service leaves referenceCfg null, so the serialized provider simply
            // carries no reference section.
            if (config.FileReferenceServiceCfg != null)
            {
                List<Serializer.ProviderPropertyCfg> refPropList = new List<Serializer.ProviderPropertyCfg>();
                // Unlike the top-level Properties, this collection is not null-checked, so a
                // reference service with a null Properties collection throws here.
                foreach (var refProp in config.FileReferenceServiceCfg.Properties)
                    refPropList.Add(new Serializer.ProviderPropertyCfg(refProp.Name, refProp.Id, refProp.Value));

                // Copy reference service data.
                referenceCfg = new Serializer.ReferencesCfg(
                                config.FileReferenceServiceCfg.Enabled.Value,
                                config.FileReferenceServiceCfg.CacheEnabled.Value,
                                config.FileReferenceServiceCfg.Priority.Value,
                                config.FileReferenceServiceCfg.ThreadSafe.Value,
                                config.FileReferenceServiceCfg.FilteredExtensions.Value.ToList(),
                                refPropList);
            }

            if (config.FilePropertyServiceCfg != null)
            {
                // The property service keeps its own copy of the property list, separate from the
                // provider-level propList, so the two never share entries.
                List<Serializer.ProviderPropertyCfg> propList2 = config.FilePropertyServiceCfg.Properties.Select(prop => new Serializer.ProviderPropertyCfg(prop.Name, prop.Id, prop.Value)).ToList();

                // Copy file property service data.
                fileCfg = new Serializer.FilePropertiesCfg(
                    config.FilePropertyServiceCfg.Enabled.Value,
                    config.FilePropertyServiceCfg.CacheEnabled.Value,
                    config.FilePropertyServiceCfg.ThreadSafe.Value,
                    config.FilePropertyServiceCfg.Priority.Value,
                    config.FilePropertyServiceCfg.SupportCustomConfiguration.Value,
                    propList2);
            }

            // Reads only current values, not the defaults, options or limits, so the saved form
            // cannot restore the allowed ranges.
            Serializer.ProviderCfg serializableCfg = new Serializer.ProviderCfg(config.Id, config.DisplayName, config.Enabled.Value, config.Instances.Value,
                config.Processes.Value, config.LoadOnDemand.Value, config.ShowAboutInfo.Value, config.UnloadAfterMinutesofInactivity.Value,
                referenceCfg, fileCfg, propList);

            return serializableCfg;
        }

        /// <summary>
        /// Consolidate provider configuration with custom saved values.
        /// </summary>
        /// <param name="config">Current provider configuration with default values.</param>
        /// <param name="saved">Custom provider configuration with values from user.</param>
        /// <returns>Consolidated configuration.</returns>
        public static FileOperationProviderConfiguration ConsolidateData(this FileOperationProviderConfiguration config, Serializer.ProviderCfg saved)
        {
            // Take custom, saved enabled status.
            if (!config.Enabled.ReadOnly && config.Enabled.Options.Any(e => e.Equals(saved.Enabled)))
                config.Enabled.Value = saved.Enabled;
            else
                saved.Enabled = config.Enabled.Value;

            // Take custom, saved value for instances.
            if (!config.Instances.ReadOnly && config.Instances.Minimum <= saved.Instances && saved.Instances <= config.Instances.Maximum)
                config.Instances.Value = saved.Instances;
            else
                saved.Instances = config.Instances.Value;

            // Take custom, saved process option.
            if (!config.Processes.ReadOnly && config.Processes.Options.Any(p => p.Equals(saved.Processes)))
                config.Processes.Value = saved.Processes;
            else
                saved.Processes = config.Processes.Value;

            // Take custom, saved load on demand value.
            if (!config.LoadOnDemand.ReadOnly && config.LoadOnDemand.Options.Exists(t => t.Equals(saved.LoadOnDemand)))
                config.LoadOnDemand.Value = saved.LoadOnDemand;
            else
                saved.LoadOnDemand = config.LoadOnDemand.Value;

            // Take custom, saved show about value.
            if (!config.ShowAboutInfo.ReadOnly && config.ShowAboutInfo.Options.Exists(t => t.Equals(saved.ShowAboutInfo)))
                config.ShowAboutInfo.Value = saved.ShowAboutInfo;
            else
                saved.ShowAboutInfo = config.ShowAboutInfo.Value;

            // Take custom, saved unload value.
            if (!config.UnloadAfterMinutesofInactivity.ReadOnly &&
                    config.UnloadAfterMinutesofInactivity.Minimum <= saved.UnloadAfterMinutesOfInactivity &&
                    saved.UnloadAfterMinutesOfInactivity <= config.UnloadAfterMinutesofInactivity.Maximum)
                config.UnloadAfterMinutesofInactivity.Value = saved.UnloadAfterMinutesOfInactivity;
            else
                saved.UnloadAfterMinutesOfInactivity = config.UnloadAfterMinutesofInactivity.Value;

            // Reference services.
            if (config.FileReferenceServiceCfg != null)
                ConsolidateData(config.FileReferenceServiceCfg, saved.References);

            // File property services.
            if (config.FilePropertyServiceCfg != null)
                ConsolidateData(config.FilePropertyServiceCfg, saved.FileProperties);

            // Runs after the service sections so that provider-level saved properties are merged
            // last. Unknown saved ids survive the merge and are removed by the filter on the next
            // line.
            config.Properties = ConsolidateData(config.Properties, saved.Properties);
            // Leaves the saved list holding exactly the ids the provider still declares. Entries
            // for removed properties are dropped, and entries added during the merge are kept.
            saved.Properties = PropertiesFilter(saved.Properties, config.Properties);

            return config;
        }

        /// <summary>
        /// Consolidate service provider properties with custom saved values.
        /// </summary>
        /// <param name="config">Current provider configuration with default values.</param>
        /// <param name="saved">Custom provider configuration with values from user.</param>
        /// <returns>Consolidated configuration.</returns>
        private static FileServiceConfiguration ConsolidateData(this FileServiceConfiguration config, Serializer.CfgBase saved)
        {
            // A missing service section is skipped here, but saved is not null-checked, so a
            // present section with no saved counterpart throws on the first saved read.
            if (config == null)
                return null;

            // Each setting follows the same rule: a saved value wins only if the setting is
            // writable and the value is allowed. Otherwise the current value is written back into
            // saved, so saved always ends up matching config.
            if (!config.Enabled.ReadOnly && config.Enabled.Options.Any(e => e.Equals(saved.Enabled)))
                config.Enabled.Value = saved.Enabled;
            else
                saved.Enabled = config.Enabled.Value;

            // Take custom, saved value for priority.
            if (!config.Priority.ReadOnly && config.Priority.Minimum <= saved.Priority && saved.Priority <= config.Priority.Maximum)
                config.Priority.Value = saved.Priority;
            else
                saved.Priority = config.Priority.Value;

            // A saved value that is not in Options, or a ReadOnly setting, resets the saved entry
            // to the provider's value.
            if (!config.ThreadSafe.ReadOnly && config.ThreadSafe.Options.Exists(t => t.Equals(saved.ThreadSafe)))
                config.ThreadSafe.Value = saved.ThreadSafe;
            else
                saved.ThreadSafe = config.ThreadSafe.Value;

            if (!config.CacheEnabled.ReadOnly && config.CacheEnabled.Options.Exists(t => t.Equals(saved.CacheEnabled)))
                config.CacheEnabled.Value = saved.CacheEnabled;
            else
                saved.CacheEnabled = config.CacheEnabled.Value;

            // Take custom, saved value for props.
            ConsolidateData(config.Properties, saved.Properties);
            // Without this filter, saved entries whose ids the service no longer exposes would be
            // serialized again on every save.
            saved.Properties = PropertiesFilter(saved.Properties, config.Properties);

            return config;
        }

        /// <summary>
        /// Consolidate file reference service configuration.
        /// </summary>
        /// <param name="config">Configuration from service.</param>
        /// <param name="saved">Serializable configuration.</param>
        /// <returns>Consolidated configuration.</returns>
        public static Internal.FileReferenceServiceConfiguration ConsolidateData(this Internal.FileReferenceServiceConfiguration config, Serializer.ReferencesCfg saved)
        {
            // Applies the shared Enabled, Priority, ThreadSafe and CacheEnabled rules first. The
            // reference-specific FilteredExtensions is merged afterwards.
            ConsolidateData(config as FileServiceConfiguration, saved as Serializer.CfgBase);

            // An empty saved list counts as "no choice" and is replaced by the provider's list, so
            // the filter can never be cleared to nothing through saved data.
            if (!config.FilteredExtensions.ReadOnly && saved.FilteredExtensions != null && saved.FilteredExtensions.Any())
                config.FilteredExtensions.Value = saved.FilteredExtensions;
            else
                saved.FilteredExtensions = config.FilteredExtensions.Value;

            return config;
        }

        /// <summary>
        /// Consolidate file property service configuration.
        /// </summary>
        /// <param name="config">Configuration from service.</param>
        /// <param name="saved">Serializable configuration.</param>
        /// <returns>Consolidated configuration.</returns>
        public static Internal.FilePropertyServiceConfiguration ConsolidateData(this Internal.FilePropertyServiceConfiguration config, Serializer.FilePropertiesCfg saved)
        {
            // The property service adds no settings of its own to merge.
            // SupportCustomConfiguration is read from config and never taken from saved data.
            ConsolidateData(config as FileServiceConfiguration, saved as Serializer.CfgBase);
            return config;
        }

        /// <summary>
        /// Consolidate service providers collection properties with presets.
        /// </summary>
        /// <param name="props"> Provider's properties.</param>
        /// <param name="savedProps">Custom, saved data for properties.</param>
        /// <returns>Consolidated properties.</returns>
        public static IEnumerable<ProviderProperty> ConsolidateData(this IEnumerable<ProviderProperty> props, List<Serializer.ProviderPropertyCfg> savedProps)
        {
            // savedProps is not null-checked, and entries are appended to it, so the caller's list
            // is changed in place.
            if (props == null)
                return null;

            foreach (var prop in props)
            {
                // Ids are compared with Equals. Only the first saved entry with a matching id is
                // used, and any later duplicates are ignored.
                if (savedProps.Any(p => p.Id.Equals(prop.Id)))
                {
                    // A ReadOnly property keeps its value, and its saved entry is left as stored.
                    // Only PropertiesFilter later decides whether that entry is kept.
                    if (!prop.Property.ReadOnly)
                    {
                        var savedProp = savedProps.First(p => p.Id.Equals(prop.Id));

                        // First try SetValue, which will trigger validation.
                        // Keep current value in saved data if result is false.
                        if (!prop.SetValue(savedProp.Value))
                            savedProp.Value = prop.Value;
                    }
                }
                else
                {
                    // Add provider's property to saved collection.
                    savedProps.Add(new Serializer.ProviderPropertyCfg(prop.Name, prop.Id, prop.Value));
                }
            }

            // Returns the same sequence it was given, with values changed in place, so the result
            // can be assigned back to config.Properties.
            return props;
        }

        /// <summary>
        /// Filter properties collection.
        /// </summary>
        /// <param name="saved">Custom, saved data for properties.</param>
        /// <param name="loaded"> Provider's properties.</param>
        /// <returns>Filtered properties.</returns>
        private static List<Serializer.ProviderPropertyCfg> PropertiesFilter(List<Serializer.ProviderPropertyCfg> saved, IEnumerable<ProviderProperty> loaded)
        {
            // The output follows the order of the loaded properties, not the saved order. A null
            // loaded collection yields an empty list rather than null.
            List<Serializer.ProviderPropertyCfg> result = new List<Serializer.ProviderPropertyCfg>();

            if (loaded != null)
            {
                foreach (ProviderProperty prop in loaded)
                {
                    // Single throws if the saved list holds two entries with the same id.
                    // ConsolidateData only adds entries for ids that are missing, so it never
                    // creates a duplicate itself.
                    if (saved.Exists(p => p.Id == prop.Id))
                        result.Add(saved.Single(p => p.Id == prop.Id));
                }
            }

            return result;
        }

        /// <summary>
        /// Convert service providers collection properties to currencies definitions.
        /// </summary>
        /// <param name="props">Provider's properties.</param>
        /// <returns>Currencies properties.</returns>
        public static IEnumerable<ProviderPropertyCfg> ConvertToCurrencies(this IEnumerable<ProviderProperty> props)
        {
            // props is not null-checked, so a null property collection throws here.
            List<ProviderPropertyCfg> result = new List<ProviderPropertyCfg>();
            foreach (var prop in props)
                result.Add(prop.ConvertToCurrencies());

            return result;
        }

        /// <summary>
        /// Convert service provider property to currency definition.
        /// </summary>
        /// <param name="prop">Service property</param>
        /// <returns>Provider's property as a currency.</returns>
        public static ProviderPropertyCfg ConvertToCurrencies(this ProviderProperty prop)
        {
            // Carries both the current Value and the DefaultValue, so a viewer can show and reset
            // each property.
            return new ProviderPropertyCfg(prop.Name, prop.Id, prop.Property.DataType, prop.Property.Description, prop.Property.IsPublic,
                prop.Property.ReadOnly, prop.Property.DefaultValue, prop.Value, prop.Property.ResultPropertyName,
                prop.Property.ResultDataType, prop.Property.ResultIsGlobal);
        }

        /// <summary>
        /// Consolidate provider configuration with custom saved values and convert to currencies definition.
        /// </summary>
        /// <param name="config">Current provider configuration with default values.</param>
        /// <param name="saved">Custom provider configuration with values from user.</param>
        /// <param name="GetFilePropertyServiceCustomConfigFunc">The function invoked when request for file property service custom configuration was taken.</param>
        /// <returns>Currencies object presenting consolidated configuration.</returns>
        public static ProviderCfg ConsolidateAndConvertToCurrencies(this FileOperationProviderConfiguration config, Serializer.ProviderCfg saved, Func<Guid, IFilePropertyServiceCustomConfiguration> GetFilePropertyServiceCustomConfigFunc)
        {
            // Enabled status.
            EnabledStatusCfg enabled = new EnabledStatusCfg(config.Enabled.Options.ToList(), saved.Enabled,
                config.Enabled.ReadOnly, config.Enabled.Default);

            // Provider instances.
            IntegerCfg instances = new IntegerCfg(config.Instances.Minimum, config.Instances.Maximum, saved.Instances,
                config.Instances.ReadOnly, config.Instances.Default);

            // Process type that should be configured for current provider.
            ProcessesTypeCfg processes = new ProcessesTypeCfg(config.Processes.Options.ToList(), saved.Processes, config.Processes.ReadOnly, config.Processes.Default);

            // Load provider on demand.
            BoolCfg loadOnDemand = new BoolCfg(config.LoadOnDemand.Options, saved.LoadOnDemand, config.LoadOnDemand.ReadOnly, config.LoadOnDemand.Default);

            // Show about informations.
            BoolCfg showAboutInfo = new BoolCfg(config.ShowAboutInfo.Options, saved.ShowAboutInfo, config.ShowAboutInfo.ReadOnly, config.ShowAboutInfo.Default);

            // Unload after inactivity.
            IntegerCfg unloadAfterMInactivity = new IntegerCfg(config.UnloadAfterMinutesofInactivity.Minimum,
                config.UnloadAfterMinutesofInactivity.Maximum,
                saved.UnloadAfterMinutesOfInactivity,
                config.UnloadAfterMinutesofInactivity.ReadOnly,
                config.UnloadAfterMinutesofInactivity.Default);

            // The top-level values shown come from saved, which ConsolidateData has already
            // aligned with config. Called on raw saved data, this would show values that were
            // never validated.
            ProviderCfg cfg = new ProviderCfg(config.Id, config.DisplayName, config.Icon, enabled, instances, processes, loadOnDemand,
                showAboutInfo, unloadAfterMInactivity,
                config.FileReferenceServiceCfg.ConsolidateAndConvertToCurrencies(saved.References),
                config.FilePropertyServiceCfg.ConsolidateAndConvertToCurrencies(saved.FileProperties, GetFilePropertyServiceCustomConfigFunc),
                config.Properties.ConvertToCurrencies(),
                config.BrandLogo, config.Copyright, config.Version, config.ReleaseInfo, config.LicenseInfoSource, config.Credits);

            return cfg;
        }

        /// <summary>
        /// Consolidate service provider configuration with custom saved values and convert to currencies definition.
        /// </summary>
        /// <param name="fileServiceCfg">Current service provider configuration with default values.</param>
        /// <param name="saved">Custom service provider configuration with values from user.</param>
        /// <returns>Currencies object presenting consolidated configuration.</returns>
        public static CfgBase ConsolidateAndConvertToCurrencies(this FileServiceConfiguration fileServiceCfg, Serializer.CfgBase saved)
        {
            // saved must be present whenever the service is. Its values are used as they stand,
            // with no range or option check here.
            if (fileServiceCfg == null)
                return null;

            EnabledStatusCfg enabled = new EnabledStatusCfg(fileServiceCfg.Enabled.Options.ToList(), saved.Enabled,
                fileServiceCfg.Enabled.ReadOnly, fileServiceCfg.Enabled.Default);

            BoolCfg cachingEnabled = new BoolCfg(fileServiceCfg.CacheEnabled.Options, saved.CacheEnabled,
                fileServiceCfg.CacheEnabled.ReadOnly, fileServiceCfg.CacheEnabled.Default);

            BoolCfg threadSafe = new BoolCfg(fileServiceCfg.ThreadSafe.Options, saved.ThreadSafe, fileServiceCfg.ThreadSafe.ReadOnly, fileServiceCfg.ThreadSafe.Default);

            IntegerCfg priority = new IntegerCfg(fileServiceCfg.Priority.Minimum, fileServiceCfg.Priority.Maximum,
                saved.Priority, fileServiceCfg.Priority.ReadOnly, fileServiceCfg.Priority.Default);

            // The supported and unsupported extension lists are always taken from the provider,
            // because saved data does not store them.
            StringsCfg supportedExtensions = new StringsCfg(fileServiceCfg.SupportedExtensions.Value, fileServiceCfg.SupportedExtensions.ReadOnly, fileServiceCfg.SupportedExtensions.Default);

            StringsCfg unsupportedExtensions = new StringsCfg(fileServiceCfg.UnsupportedExtensions.Value, fileServiceCfg.UnsupportedExtensions.ReadOnly, fileServiceCfg.UnsupportedExtensions.Default);

            CfgBase cfg = new CfgBase(enabled, cachingEnabled, threadSafe, supportedExtensions, unsupportedExtensions, priority,
                fileServiceCfg.Properties.ConvertToCurrencies());

            return cfg;
        }

        /// <summary>
        /// Consolidate file property service provider configuration with custom saved values and convert to currencies definition.
        /// </summary>
        /// <param name="fileServiceCfg">Current file property service provider configuration with default values.</param>
        /// <param name="saved">Custom file property service provider configuration with values from user.</param>
        /// <param name="GetFilePropertyServiceCustomConfigFunc">The function invoked when request for file property service custom configuration was taken.</param>
        /// <returns>Currencies object presenting consolidated configuration.</returns>
        public static FilePropertiesCfg ConsolidateAndConvertToCurrencies(this Internal.FilePropertyServiceConfiguration fileServiceCfg, Serializer.FilePropertiesCfg saved, Func<Guid, IFilePropertyServiceCustomConfiguration> GetFilePropertyServiceCustomConfigFunc)
        {
            // A null property service returns null before the custom configuration lookup is made.
            var cfgBase = ConsolidateAndConvertToCurrencies(fileServiceCfg as FileServiceConfiguration, saved as Serializer.CfgBase);
            if (cfgBase == null)
                return null;

            // Yields null unless the service is enabled, supports custom configuration and a
            // lookup function is given.
            FilePropertiesCustomCfg customConfiguration = GetFilePropertyServiceCustomConfiguration(fileServiceCfg, GetFilePropertyServiceCustomConfigFunc);

            return new FilePropertiesCfg(cfgBase.Enabled, cfgBase.CacheEnabled, cfgBase.ThreadSafe, cfgBase.SupportedExtensions,
                cfgBase.UnsupportedExtensions, customConfiguration, cfgBase.Priority, cfgBase.Properties);
        }

        /// <summary>
        /// Consolidate file reference service provider configuration with custom saved values and convert to currencies definition.
        /// </summary>
        /// <param name="fileServiceCfg">Current file reference service provider configuration with default values.</param>
        /// <param name="saved">Custom file reference service provider configuration with values from user.</param>
        /// <returns>Currencies object presenting consolidated configuration.</returns>
        public static ReferencesCfg ConsolidateAndConvertToCurrencies(this Internal.FileReferenceServiceConfiguration fileServiceCfg, Serializer.ReferencesCfg saved)
        {
            var cfgBase = ConsolidateAndConvertToCurrencies(fileServiceCfg as FileServiceConfiguration, saved as Serializer.CfgBase);
            if (cfgBase == null)
                return null;

            // The filter list comes from saved, while its ReadOnly flag and default come from the
            // provider.
            StringsCfg filteredExtensions = new StringsCfg(saved.FilteredExtensions, fileServiceCfg.FilteredExtensions.ReadOnly,
                fileServiceCfg.FilteredExtensions.Default);

            return new ReferencesCfg(cfgBase.Enabled, cfgBase.CacheEnabled, cfgBase.SupportedExtensions, cfgBase.UnsupportedExtensions, filteredExtensions,
                cfgBase.Priority, cfgBase.ThreadSafe, cfgBase.Properties);
        }

        /// <summary>
        /// Convert file reference service provider configuration to currencies definition.
        /// </summary>
        /// <param name="refCfg">File reference service provider configuration.</param>
        /// <returns>Currencies object presenting converted configuration.</returns>
        public static ReferencesCfg Convert(this Internal.FileReferenceServiceConfiguration refCfg)
        {
            // Unlike ConsolidateAndConvertToCurrencies, the Convert overloads read only the
            // provider's current values and ignore saved data.
            if (refCfg == null)
                return null;

            // refCfg is known to be non-null here, so cfgBase is never null.
            var cfgBase = Convert(refCfg as FileServiceConfiguration);
            StringsCfg filteredExtensions = new StringsCfg(refCfg.FilteredExtensions.Value, refCfg.FilteredExtensions.ReadOnly,
                refCfg.FilteredExtensions.Default);

            return new ReferencesCfg(cfgBase.Enabled, cfgBase.CacheEnabled, cfgBase.SupportedExtensions, cfgBase.UnsupportedExtensions,
                filteredExtensions, cfgBase.Priority, cfgBase.ThreadSafe, cfgBase.Properties);
        }

        /// <summary>
        /// Convert file property service provider configuration to currencies definition.
        /// </summary>
        /// <param name="propCfg">File property service provider configuration.</param>
        /// <param name="GetFilePropertyServiceCustomConfigFunc">The function invoked when request for file property service custom configuration was taken.</param>
        /// <returns>Currencies object presenting converted configuration.</returns>
        public static FilePropertiesCfg Convert(this Internal.FilePropertyServiceConfiguration propCfg, Func<Guid, IFilePropertyServiceCustomConfiguration> GetFilePropertyServiceCustomConfigFunc)
        {
            if (propCfg == null)
                return null;

            // GetFilePropertyServiceCustomConfiguration below is called with the same non-null
            // propCfg.
            var cfgBase = Convert(propCfg as FileServiceConfiguration);
            FilePropertiesCustomCfg customConfiguration = GetFilePropertyServiceCustomConfiguration(propCfg, GetFilePropertyServiceCustomConfigFunc);

            return new FilePropertiesCfg(cfgBase.Enabled, cfgBase.CacheEnabled, cfgBase.ThreadSafe, cfgBase.SupportedExtensions,
                cfgBase.UnsupportedExtensions, customConfiguration, cfgBase.Priority, cfgBase.Properties);
        }

        /// <summary>
        /// Convert service provider configuration to currencies definition.
        /// </summary>
        /// <param name="cfgBase">Service provider configuration.</param>
        /// <returns>Currencies object presenting converted configuration.</returns>
        private static CfgBase Convert(this FileServiceConfiguration cfgBase)
        {
            // Shared by both service types. Returns null for a missing section, so the callers
            // check for null first.
            if (cfgBase == null)
                return null;

            // Enabled status.
            EnabledStatusCfg enabled = new EnabledStatusCfg(cfgBase.Enabled.Options.ToList(), cfgBase.Enabled.Value, cfgBase.Enabled.ReadOnly, cfgBase.Enabled.Default);

            // Priority.
            IntegerCfg priority = new IntegerCfg(cfgBase.Priority.Minimum, cfgBase.Priority.Maximum, cfgBase.Priority.Value,
                cfgBase.Priority.ReadOnly, cfgBase.Priority.Default);

            // Cache is supported for both services.
            BoolCfg cacheEnabled = new BoolCfg(cfgBase.CacheEnabled.Options, cfgBase.CacheEnabled.Value, cfgBase.CacheEnabled.ReadOnly, cfgBase.CacheEnabled.Default);

            // Both services supports thread safe.
            BoolCfg threadSafe = new BoolCfg(cfgBase.ThreadSafe.Options, cfgBase.ThreadSafe.Value, cfgBase.ThreadSafe.ReadOnly, cfgBase.ThreadSafe.Default);

            // Both supports supported and unsupported extensions.
            StringsCfg supported = new StringsCfg(cfgBase.SupportedExtensions.Value, cfgBase.SupportedExtensions.ReadOnly, cfgBase.SupportedExtensions.Default);
            // Both extension lists are passed through with their defaults, so a viewer can reset
            // them.
            StringsCfg unsupported = new StringsCfg(cfgBase.UnsupportedExtensions.Value, cfgBase.UnsupportedExtensions.ReadOnly, cfgBase.UnsupportedExtensions.Default);

            return new CfgBase(enabled, cacheEnabled, threadSafe, supported, unsupported, priority,
                cfgBase.Properties.ConvertToCurrencies());
        }

        /// <summary>
        /// Get file property service custom configuration.
        /// </summary>
        /// <param name="propCfg">The file property service provider configuration.</param>
        /// <param name="GetFilePropertyServiceCustomConfigFunc">The function invoked when request for file property service custom configuration was taken.</param>
        /// <returns>File properties custom configuration interface.</returns>
        private static FilePropertiesCustomCfg GetFilePropertyServiceCustomConfiguration(Internal.FilePropertyServiceConfiguration propCfg, Func<Guid, IFilePropertyServiceCustomConfiguration> GetFilePropertyServiceCustomConfigFunc)
        {
            // Find custom configuration using provided function.
            if (propCfg == null ||
                propCfg.Enabled.Value != EnabledStatus.True ||
                propCfg.SupportCustomConfiguration == null ||
                !propCfg.SupportCustomConfiguration.Value ||
                GetFilePropertyServiceCustomConfigFunc == null)
            {
                // The lookup is only asked for services that opted in, so a disabled service or a
                // service without support never calls the function.
                return null;
            }
            // The service Id is the lookup key, and the function may return null when it has
            // nothing for that id.
            IFilePropertyServiceCustomConfiguration customConfiguration = GetFilePropertyServiceCustomConfigFunc(propCfg.Id);
            if (customConfiguration == null)
            {
                return null;
            }

            // Only the block-property part of the returned interface is wrapped. Nothing else from
            // it is carried over.
            return new FilePropertiesCustomCfg(new BlockPropertyCfg(customConfiguration.BlockPropertyConfiguration));
        }
        #endregion Module Interface
    }
    #endregion Class
}

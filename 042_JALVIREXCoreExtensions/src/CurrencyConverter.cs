/*
 * Maps configuration objects between the core side (the unqualified types and the
 * Core.Configuration.Currencies types) and the Service.Contracts types, in both directions.
 * Same-named overloads go opposite ways, and the argument's static type picks which one runs. Leaf
 * converters copy booleans, integers, string lists, status and process-type options, and property
 * entries. Composite converters for references, block properties, file properties and providers
 * build their result by calling the leaf converters field by field. Guid ids cross as byte arrays
 * through CurrencyExtensions. Null handling differs from method to method, so each converter
 * states which inputs may be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Core.Extensions
{
    /// <summary>
    /// The <c>CurrencyConverter</c> - provides functionality to convert <see cref="BoolCfg"/>, 
    /// <see cref="IntegerCfg"/>, <see cref="EnabledStatusCfg"/>,
    /// configuration currencies and provider configurations
    /// to service contracts and vice versa.
    /// </summary>
    public class CurrencyConverter
    {
        #region ToVersion4

        /// <summary>
        /// To the enabled status CFG.
        /// </summary>
        /// <param name="cfg">The CFG.</param>
        /// <returns></returns>
        public static Service.Contracts.EnabledStatusCfg ToEnabledStatusCfg(EnabledStatusCfg cfg)
        {
            // Null Options becomes an empty array, but cfg itself must not be null. Cast unboxes
            // each element to the contract type, so the element types must match at run time or
            // ToArray throws InvalidCastException.
            return new Service.Contracts.EnabledStatusCfg
            {
                Options = cfg.Options != null ? cfg.Options.Cast<Service.Contracts.EnabledStatus>().ToArray() : new List<Service.Contracts.EnabledStatus>().ToArray(),
                ReadOnly = cfg.ReadOnly,
                Default = cfg.Default,
                Value = cfg.Value
            };
        }

        /// <summary>
        /// To the bool CFG.
        /// </summary>
        /// <param name="cfg">The CFG.</param>
        /// <returns></returns>
        public static Service.Contracts.BoolCfg ToBoolCfg(BoolCfg cfg)
        {
            // CurrencyExtensions.ToArray turns null Options into an empty array, so the contract
            // always gets an array. The cfg argument is dereferenced and must not be null.
            return new Service.Contracts.BoolCfg
            {
                Options = CurrencyExtensions.ToArray<bool>(cfg.Options),
                ReadOnly = cfg.ReadOnly,
                Default = cfg.Default,
                Value = cfg.Value
            };
        }

        /// <summary>
        /// To the integer CFG.
        /// </summary>
        /// <param name="cfg">The CFG.</param>
        /// <returns></returns>
        public static Service.Contracts.IntegerCfg ToIntegerCfg(IntegerCfg cfg)
        {
            // Copies the range and the values as they are. Nothing checks that Value or Default
            // lies between Minimum and Maximum, and cfg must not be null.
            return new Service.Contracts.IntegerCfg
            {
                Minimum = cfg.Minimum,
                Maximum = cfg.Maximum,
                ReadOnly = cfg.ReadOnly,
                Default = cfg.Default,
                Value = cfg.Value
            };
        }
        #endregion

        #region Version 4 Config Currencies

        /// <summary>
        /// Convert a Core.Configuration.Currencies.BoolCfg to Contracts.BoolConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.BoolConfig ToBoolConfig(Core.Configuration.Currencies.BoolCfg cfg)
        {
            // Same mapping as ToBoolCfg, but from the Currencies type to BoolConfig. A null
            // Options becomes an empty array.
            return new Service.Contracts.BoolConfig
            {
                Options = CurrencyExtensions.ToArray<bool>(cfg.Options),
                ReadOnly = cfg.ReadOnly,
                Default = cfg.Default,
                Value = cfg.Value
            };
        }

        /// <summary>
        /// Convert a Contracts.BoolConfig to Core.Configuration.Currencies.BoolCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.BoolCfg ToBoolConfig(Service.Contracts.BoolConfig cfg)
        {
            // The constructor takes options, value, readOnly, default, which is not the order of
            // the contract's properties, so keep the argument order when editing. A null Options
            // becomes an empty list.
            return new Core.Configuration.Currencies.BoolCfg((cfg.Options != null ? cfg.Options.ToList() : new List<bool>()), cfg.Value, cfg.ReadOnly, cfg.Default);
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.StringsCfg to Contracts.StringsConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.StringsConfig ToStringsConfig(Core.Configuration.Currencies.StringsCfg cfg)
        {
            // This is the only leaf converter here that accepts a null cfg. It then yields empty
            // Default and Value arrays and ReadOnly false. A non-null cfg with a null Default or
            // Value also gets an empty array from CurrencyExtensions.ToArray. Composite converters
            // rely on this for optional extension lists.
            return new Service.Contracts.StringsConfig
            {
                Default = CurrencyExtensions.ToArray<string>(cfg == null ? new List<string>() : cfg.Default),
                Value = CurrencyExtensions.ToArray<string>(cfg == null ? new List<string>() : cfg.Value),
                ReadOnly = cfg == null ? false : cfg.ReadOnly,
            };
        }

        /// <summary>
        /// Convert a Contracts.StringsConfig to Core.Configuration.Currencies.StringsCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.StringsCfg ToStringsConfig(Service.Contracts.StringsConfig cfg)
        {
            // The constructor order is value, readOnly, default. Null Value or Default arrays
            // become empty lists, but cfg itself is dereferenced and must not be null.
            return new Core.Configuration.Currencies.StringsCfg(
                    cfg.Value != null ? cfg.Value.ToList() : new List<string>(),
                    cfg.ReadOnly,
                    cfg.Default != null ? cfg.Default.ToList() : new List<string>());
        }

        /// <summary>
        /// Convert a StringsCfg to Contracts.StringsCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.StringsCfg ToStringsCfg(StringsCfg cfg)
        {
            // As with the Currencies overload, a null cfg gives empty Default and Value lists and
            // ReadOnly false. Here the results are lists, not arrays.
            return new Service.Contracts.StringsCfg
            {
                Default = cfg == null ? new List<string>() : cfg.Default,
                ReadOnly = cfg == null ? false : cfg.ReadOnly,
                Value = cfg == null ? new List<string>() : cfg.Value,
            };
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.EnabledStatusCfg to Contracts.EnabledStatusConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.EnabledStatusConfig ToEnabledStatusConfig(Core.Configuration.Currencies.EnabledStatusCfg cfg)
        {
            // Null Options becomes an empty array. Each element is cast to
            // Service.Contracts.Status, so the run-time values must unbox to that type, and cfg
            // must not be null.
            return new Service.Contracts.EnabledStatusConfig
            {
                Options = cfg.Options != null ? cfg.Options.Cast<Service.Contracts.Status>().ToArray() : new List<Service.Contracts.Status>().ToArray(),
                Value = cfg.Value,
                ReadOnly = cfg.ReadOnly,
                Default = cfg.Default,
            };
        }

        /// <summary>
        /// Convert a Contracts.EnabledStatusConfig to Core.Configuration.Currencies.EnabledStatusCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.EnabledStatusCfg ToEnabledStatusConfig(Service.Contracts.EnabledStatusConfig cfg)
        {
            // ToList copies the contract array, but Cast is lazy. An element that cannot be cast
            // throws only when the constructor or later code enumerates the options, not on this
            // line.
            IEnumerable<AddIns.Contracts.EnabledStatus> options = cfg.Options == null ? new List<AddIns.Contracts.EnabledStatus>() : cfg.Options.ToList().Cast<AddIns.Contracts.EnabledStatus>();
            // The constructor takes options, value, readOnly, default, in that order.
            return new Core.Configuration.Currencies.EnabledStatusCfg(options, cfg.Value, cfg.ReadOnly, cfg.Default);
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.IntegerCfg to Contracts.IntegerConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.IntegerConfig ToIntegerConfig(Core.Configuration.Currencies.IntegerCfg cfg)
        {
            // Copies the five fields one to one. The cfg argument must not be null, so callers
            // that pass optional integer settings must check first.
            return new Service.Contracts.IntegerConfig
            {
                Maximum = cfg.Maximum,
                Minimum = cfg.Minimum,
                ReadOnly = cfg.ReadOnly,
                Default = cfg.Default,
                Value = cfg.Value,
            };
        }

        /// <summary>
        /// Convert a Contracts.IntegerConfig to Core.Configuration.Currencies.IntegerCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.IntegerCfg ToIntegerConfig(Service.Contracts.IntegerConfig cfg)
        {
            // The constructor order is minimum, maximum, value, readOnly, default. Swapping the
            // two bounds or the value would compile without error when the types match, so the
            // order must be kept.
            return new Core.Configuration.Currencies.IntegerCfg(
                cfg.Minimum,
                cfg.Maximum,
                cfg.Value,
                cfg.ReadOnly,
                cfg.Default
                );
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.ProcessesTypeCfg to Contracts.ProcessesTypeConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.ProcessesTypeConfig ToProcessesTypeConfig(Core.Configuration.Currencies.ProcessesTypeCfg cfg)
        {
            // Null Options becomes an empty array. The elements are unboxed to
            // Service.Contracts.ProcessesType, and any that do not match throw
            // InvalidCastException during ToArray.
            return new Service.Contracts.ProcessesTypeConfig
            {
                Options = cfg.Options != null ? cfg.Options.Cast<Service.Contracts.ProcessesType>().ToArray() : new List<Service.Contracts.ProcessesType>().ToArray(),
                ReadOnly = cfg.ReadOnly,
                Default = cfg.Default,
                Value = cfg.Value
            };
        }

        /// <summary>
        /// Convert a Contracts.ProcessesTypeConfig to Core.Configuration.Currencies.ProcessesTypeCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.ProcessesTypeCfg ToProcessesTypeConfig(Service.Contracts.ProcessesTypeConfig cfg)
        {
            // As in the enabled-status reverse converter, ToList copies the array while Cast
            // defers each element's conversion until the sequence is enumerated.
            IEnumerable<AddIns.Contracts.ProcessesType> options = cfg.Options == null ? new List<AddIns.Contracts.ProcessesType>() : cfg.Options.ToList().Cast<AddIns.Contracts.ProcessesType>();
            // The constructor takes options, value, readOnly, default, in that order.
            return new Core.Configuration.Currencies.ProcessesTypeCfg(options, cfg.Value, cfg.ReadOnly, cfg.Default);
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.ProviderPropertyCfg to Contracts.ProviderPropertyConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.ProviderPropertyConfig ToProviderPropertyConfig(Core.Configuration.Currencies.ProviderPropertyCfg cfg)
        {
            // The Guid id becomes its 16-byte form through CurrencyExtensions.ToArray, and
            // ToProviderPropertyCfg turns it back with ToGuid. A null id becomes the bytes of
            // Guid.Empty, so the reverse trip gives Guid.Empty, not null.
            return new Service.Contracts.ProviderPropertyConfig
            {
                Name = cfg.Name,
                Id = CurrencyExtensions.ToArray(cfg.Id),
                DataType = cfg.DataType,
                Description = cfg.Description,
                ReadOnly = cfg.ReadOnly,
                IsPublic = cfg.IsPublic,
                ResultIsGlobal = cfg.ResultIsGlobal,
                DefaultValue = cfg.DefaultValue,
                Value = cfg.Value,
                ResultPropertyName = cfg.ResultPropertyName,
                ResultDataType = cfg.ResultDataType,
            };
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.ReferencesCfg to Contracts.FileReferencesConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.FileReferencesConfig ToReferencesConfig(Core.Configuration.Currencies.ReferencesCfg cfg)
        {
            // A missing references section stays missing. ToProviderConfig assigns null to
            // FileReferences, and ToProviderCfg checks for that null.
            if (cfg == null)
                return null;

            var item = new Service.Contracts.FileReferencesConfig();
            // ToEnabledStatusConfig, ToBoolConfig and ToIntegerConfig dereference their argument.
            // So Enabled, CacheEnabled, Priority and ThreadSafe must be set whenever the section
            // exists.
            item.Enabled = ToEnabledStatusConfig(cfg.Enabled);
            item.CacheEnabled = ToBoolConfig(cfg.CacheEnabled);
            // The Currencies ToStringsConfig accepts null, so an absent extension list arrives as
            // an empty StringsConfig rather than null.
            item.SupportedExtensions = ToStringsConfig(cfg.SupportedExtensions);
            item.UnsupportedExtensions = ToStringsConfig(cfg.UnsupportedExtensions);
            item.FilteredExtensions = ToStringsConfig(cfg.FilteredExtensions);
            item.Priority = ToIntegerConfig(cfg.Priority);
            item.ThreadSafe = ToBoolConfig(cfg.ThreadSafe);
            // Null Properties becomes an empty array. Otherwise each entry goes through
            // ToProviderPropertyConfig, so each entry must itself be non-null.
            item.Properties = cfg.Properties == null ?
                                    new List<Service.Contracts.ProviderPropertyConfig>().ToArray() :
                                    cfg.Properties.Select(ToProviderPropertyConfig).ToArray();

            return item;
        }

        /// <summary>
        /// Convert a   Core.Configuration.Currencies.BlockPropertyCfg  to
        ///             Service.Contracts.BlockPropertyConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.BlockPropertyConfig ToBlockPropertyConfig(Core.Configuration.Currencies.BlockPropertyCfg cfg)
        {
            // A missing block-property section yields null, and ToFilePropertiesCustomConfig
            // passes that null on.
            if (cfg == null)
                return null;

            // The source member is SupportsBlockProperty and the contract member is
            // SupportBlockProperty. SupportsBlockProperty must be non-null because ToBoolConfig
            // dereferences it, while a null BlockFilterNames becomes an empty StringsConfig.
            return new Service.Contracts.BlockPropertyConfig
            {
                SupportBlockProperty = ToBoolConfig(cfg.SupportsBlockProperty),
                BlockFilterNames = ToStringsConfig(cfg.BlockFilterNames)
            };
        }

        /// <summary>
        /// Convert a   Service.Contracts.BlockPropertyConfig   to
        ///             Core.Configuratipon.Currencies.BlockPropertyCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.BlockPropertyCfg ToBlockPropertyConfig(Service.Contracts.BlockPropertyConfig cfg)
        {
            // Null in, null out, matching the forward converter so an absent section stays absent
            // in both directions.
            if (cfg == null)
                return null;

            // Overload resolution on the contract argument types picks the reverse ToBoolConfig
            // and ToStringsConfig. Both dereference their argument, so in this direction neither
            // SupportBlockProperty nor BlockFilterNames may be null.
            return new Core.Configuration.Currencies.BlockPropertyCfg(
                ToBoolConfig(cfg.SupportBlockProperty),
                ToStringsConfig(cfg.BlockFilterNames));
        }

        /// <summary>
        ///  Convert a  Core.Configuration.Currencies.FilePropertiesCustomCfg   to
        ///             Service.Contracts.FilePropertiesCustomConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.FilePropertiesCustomConfig ToFilePropertiesCustomConfig(Core.Configuration.Currencies.FilePropertiesCustomCfg cfg)
        {
            // Null propagates at each level. Custom config is null, then the block property is
            // null, and so on.
            if (cfg == null)
                return null;

            // ToBlockPropertyConfig also returns null for a null BlockPropertyCfg, so the contract
            // can hold a custom config with no block settings.
            return new Service.Contracts.FilePropertiesCustomConfig
            {
                BlockPropConfig = ToBlockPropertyConfig(cfg.BlockPropertyCfg)
            };
        }

        /// <summary>
        ///  Convert a  Service.Contracts.FilePropertiesCustomConfig      to
        ///             Core.Configuration.Currencies.FilePropertiesCustomCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.FilePropertiesCustomCfg ToFilePropertiesCustomConfig(Service.Contracts.FilePropertiesCustomConfig cfg)
        {
            // Null in, null out, so ToProviderCfg can pass a missing CustomConfig straight
            // through.
            if (cfg == null)
                return null;

            // The reverse ToBlockPropertyConfig returns null when BlockPropConfig is null, so the
            // core object may carry a null block property.
            return new Core.Configuration.Currencies.FilePropertiesCustomCfg(
                ToBlockPropertyConfig(cfg.BlockPropConfig)
                );
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.FilePropertiesCfg to Contracts.FilePropertiesConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.FilePropertiesConfig ToFilePropertiesConfig(Core.Configuration.Currencies.FilePropertiesCfg cfg)
        {
            // A missing file-properties section yields null, which ToProviderCfg checks for on the
            // way back.
            if (cfg == null)
                return null;

            var item = new Service.Contracts.FilePropertiesConfig();
            // Enabled, CacheEnabled, ThreadSafe and Priority are dereferenced by their converters
            // and must be set when the section exists.
            item.Enabled = ToEnabledStatusConfig(cfg.Enabled);
            item.CacheEnabled = ToBoolConfig(cfg.CacheEnabled);
            item.ThreadSafe = ToBoolConfig(cfg.ThreadSafe);
            // Unlike the references section, this one has no filtered extensions. Null extension
            // lists become empty StringsConfig objects.
            item.SupportedExtensions = ToStringsConfig(cfg.SupportedExtensions);
            item.UnsupportedExtensions = ToStringsConfig(cfg.UnsupportedExtensions);
            // CustomCfg may be null, and the contract then gets a null CustomConfig.
            item.CustomConfig = ToFilePropertiesCustomConfig(cfg.CustomCfg);
            item.Priority = ToIntegerConfig(cfg.Priority);
            // Null Properties becomes an empty array, so the contract side never sees a null
            // properties list.
            item.Properties = cfg.Properties == null ?
                                    new List<Service.Contracts.ProviderPropertyConfig>().ToArray() :
                                    cfg.Properties.Select(ToProviderPropertyConfig).ToArray();


            // The result is fully built here, and nothing else in this class changes it
            // afterwards.
            return item;
        }

        /// <summary>
        /// Convert a Core.Configuration.Currencies.ProviderCfg to Contracts.ProviderConfig
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Service.Contracts.ProviderConfig ToProviderConfig(Core.Configuration.Currencies.ProviderCfg cfg)
        {
            return new Service.Contracts.ProviderConfig
            {
                UniqueId = CurrencyExtensions.ToArray(cfg.UniqueId),
                DisplayName = cfg.DisplayName,
                Icon = cfg.Icon,
                Version = cfg.Version,
                BrandLogo = cfg.BrandLogo,
                ReleaseInfo = cfg.ReleaseInfo,
                Copyright = cfg.Copyright,
                LicenseInfoSource = cfg.LicenseInfoSource,
                Credits = cfg.Credits,
                Enabled = ToEnabledStatusConfig(cfg.Enabled),
                Instances = ToIntegerConfig(cfg.Instances),
                Processes = ToProcessesTypeConfig(cfg.Processes),
                LoadOnDemand = ToBoolConfig(cfg.LoadOnDemand),
                ShowAboutInfo = ToBoolConfig(cfg.ShowAboutInfo),
                UnloadAfterMinutesOfInactivity = ToIntegerConfig(cfg.UnloadAfterMinutesOfInactivity),
                FileReferences = ToReferencesConfig(cfg.References),
                FileProperties = ToFilePropertiesConfig(cfg.FileProperties),
                Properties = cfg.Properties != null ? cfg.Properties.Select(item => ToProviderPropertyConfig(item)).ToArray() : new List<Service.Contracts.ProviderPropertyConfig>().ToArray()
            };
        }

        /// <summary>
        /// Convert a Contracts.ProviderPropertyConfig to Core.Configuration.Currencies.ProviderPropertyCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.ProviderPropertyCfg ToProviderPropertyCfg(Service.Contracts.ProviderPropertyConfig cfg)
        {
            // ToGuid maps a null Id to Guid.Empty. A non-null array must hold exactly 16 bytes, or
            // the Guid constructor throws ArgumentException. Here the constructor takes IsPublic
            // before ReadOnly, the reverse of the forward converter's order.
            return new Core.Configuration.Currencies.ProviderPropertyCfg(
                                cfg.Name,
                                CurrencyExtensions.ToGuid(cfg.Id),
                                cfg.DataType,
                                cfg.Description,
                                cfg.IsPublic,
                                cfg.ReadOnly,
                                cfg.DefaultValue,
                                cfg.Value,
                                cfg.ResultPropertyName,
                                cfg.ResultDataType,
                                cfg.ResultIsGlobal);
        }

        /// <summary>
        /// Convert an IEnumerable of Contracts.ProviderPropertyConfig to IEnumerable of Core.Configuration.Currencies.ProviderPropertyCfg
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public static IEnumerable<Core.Configuration.Currencies.ProviderPropertyCfg> ToProviderPropertyCfg(IEnumerable<Service.Contracts.ProviderPropertyConfig> cfg)
        {
            // Both a null and an empty sequence give null, not an empty sequence. So a provider
            // sent with an empty Properties array comes back with null properties. Any() reads the
            // first element once before conversion.
            if (cfg == null || !cfg.Any())
                return null;

            // Select is lazy, so each entry is converted every time the result is enumerated, and
            // a null entry throws only then.
            return cfg.Select(ToProviderPropertyCfg);
        }

        /// <summary>
        /// Convert a Contracts.ProviderConfig to Core.Configuration.Currencies.ProviderCfg
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static Core.Configuration.Currencies.ProviderCfg ToProviderCfg(Service.Contracts.ProviderConfig config)
        {
            // These six settings are dereferenced by their converters, so the contract must supply
            // all of them.
            var enabled = ToEnabledStatusConfig(config.Enabled);
            var instances = ToIntegerConfig(config.Instances);
            var processes = ToProcessesTypeConfig(config.Processes);
            var loadOnDemand = ToBoolConfig(config.LoadOnDemand);
            var showAboutInfo = ToBoolConfig(config.ShowAboutInfo);
            var unloadAfterMinutesOfInactivity = ToIntegerConfig(config.UnloadAfterMinutesOfInactivity);
            // Stays null when the contract has no references section, which mirrors
            // ToReferencesConfig returning null.
            Core.Configuration.Currencies.ReferencesCfg fileReferences = null;
            if (config.FileReferences != null)
            {
                // The references section is rebuilt here field by field. Every sub-setting except
                // the extension lists must be present, because the reverse ToStringsConfig and the
                // other converters dereference their argument.
                var enabledRef = ToEnabledStatusConfig(config.FileReferences.Enabled);
                var cacheEnabled = ToBoolConfig(config.FileReferences.CacheEnabled);
                var priorityRef = ToIntegerConfig(config.FileReferences.Priority);
                var threadSafeRef = ToBoolConfig(config.FileReferences.ThreadSafe);
                var supportedExtRef = ToStringsConfig(config.FileReferences.SupportedExtensions);
                var unsupportedExtRef = ToStringsConfig(config.FileReferences.UnsupportedExtensions);
                var filteredExt = ToStringsConfig(config.FileReferences.FilteredExtensions);

                // The constructor order is enabled, cache, supported, unsupported, filtered,
                // priority, threadSafe, properties, not the order the locals were built in. An
                // empty Properties array arrives as null.
                fileReferences = new Core.Configuration.Currencies.ReferencesCfg(enabledRef,
                                                                                 cacheEnabled,
                                                                                 supportedExtRef,
                                                                                 unsupportedExtRef,
                                                                                 filteredExt,
                                                                                 priorityRef,
                                                                                 threadSafeRef,
                                                                                 ToProviderPropertyCfg(config.FileReferences.Properties));
            }
            // Stays null when the contract has no file-properties section.
            Core.Configuration.Currencies.FilePropertiesCfg fileProperties = null;
            if (config.FileProperties != null)
            {
                // The order of the locals does not matter, because each converter works only on
                // its own argument and none of them share state.
                var enabledProp = ToEnabledStatusConfig(config.FileProperties.Enabled);
                var cacheEnabledProp = ToBoolConfig(config.FileProperties.CacheEnabled);
                var threadSafeProp = ToBoolConfig(config.FileProperties.ThreadSafe);
                var priorityProp = ToIntegerConfig(config.FileProperties.Priority);
                var supportedExtProp = ToStringsConfig(config.FileProperties.SupportedExtensions);
                var unsupportedExtProp = ToStringsConfig(config.FileProperties.UnsupportedExtensions);
                // A null CustomConfig becomes a null custom config, since the reverse
                // ToFilePropertiesCustomConfig returns null for null.
                var customCfg = ToFilePropertiesCustomConfig(config.FileProperties.CustomConfig);               

                // The constructor order is enabled, cache, threadSafe, supported, unsupported,
                // custom, priority, properties. This is not the order of the references
                // constructor.
                fileProperties = new Core.Configuration.Currencies.FilePropertiesCfg(enabledProp,
                                                                                 cacheEnabledProp,
                                                                                 threadSafeProp,
                                                                                 supportedExtProp,
                                                                                 unsupportedExtProp,
                                                                                 customCfg,
                                                                                 priorityProp,
                                                                                 ToProviderPropertyCfg(config.FileProperties.Properties));
            }


            // A null UniqueId becomes Guid.Empty, and an empty provider Properties array becomes
            // null through the IEnumerable overload.
            return new Core.Configuration.Currencies.ProviderCfg(CurrencyExtensions.ToGuid(config.UniqueId),
                                            enabled,
                                            instances,
                                            processes,
                                            loadOnDemand,
                                            showAboutInfo,
                                            unloadAfterMinutesOfInactivity,
                                            fileReferences,
                                            fileProperties,
                                            ToProviderPropertyCfg(config.Properties)
                );
        }

        #endregion
    }
}

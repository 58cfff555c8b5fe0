/*
 * Gives the provider-level settings (enabled state, instance count, processes, on-demand loading,
 * about info and inactivity unload) as typed configuration objects, each fetched from the helper
 * under a "Provider." key on every read.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Class that provides the default provider configuration for the configuration
    /// </summary>
    internal sealed class ProviderConfig : IProviderConfig
    {
        private readonly ICfgHelper _cfgHelper;

        public ProviderConfig(ICfgHelper cfgHelper)
        {
            _cfgHelper = cfgHelper;
        }

        public IEnabledStatusCfg Enabled => _cfgHelper.CreateEnableStatusCfg("Provider.Enabled");

        public IIntegerCfg Instances => _cfgHelper.CreateIntegerCfg("Provider.Instances");

        public IProcessesTypeCfg Processes => _cfgHelper.CreateProcessesTypeCfg("Provider.Processes");

        public IBoolCfg LoadOnDemand => _cfgHelper.CreateBoolCfg("Provider.LoadOnDemand");

        public IBoolCfg ShowAboutInfo => _cfgHelper.CreateBoolCfg("Provider.ShowAboutInfo");

        /// <summary>
        /// The key spells "of" in lower case, unlike the property name; the key string, not the
        /// name, is what is passed to the helper.
        /// </summary>
        public IIntegerCfg UnloadAfterMinutesOfInactivity => _cfgHelper.CreateIntegerCfg("Provider.UnloadAfterMinutesofInactivity");
    }
}

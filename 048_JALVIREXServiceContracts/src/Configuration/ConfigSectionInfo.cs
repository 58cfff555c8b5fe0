/*
 * Pairs a configuration section with its title; both can be set only within this assembly, while
 * any caller can set the nullable EnabledState or leave it unset.
 */
namespace JALVIREX.Service.Contracts.Configuration
{
    using Configuration;

    public class ConfigSectionInfo
    {
        public ConfigSectionEnum ConfigSection { get; internal set; }

        public string ConfigSectionTitle { get; internal set; }

        public bool? EnabledState { get; set; }

        internal ConfigSectionInfo() { }

        public ConfigSectionInfo(ConfigSectionEnum configSection, string configSectionTitle)
        {
            ConfigSection = configSection;
            ConfigSectionTitle = configSectionTitle;
        }
    }
}

/*
 * Maps a section name or a section enum value to a ConfigSectionInfo that carries the matching
 * Resource title. The string overload turns the key into an enum value and delegates to the
 * extension overload, so both give the same result for the same section.
 */
namespace JALVIREX.Service.Contracts.Configuration
{
    public static class ConfigSectionUtils
    {
        public static ConfigSectionInfo GetConfigSectionInfo(string key)
        {
            var sectionEnum = ConfigSectionEnum.General;

            // The comparison is exact and case-sensitive: "FileReferences" matches, but
            // "filereferences", null or any other key leaves General.
            if (ConfigSectionEnum.FileReferences.ToString() == key)
            {
                sectionEnum = ConfigSectionEnum.FileReferences;
            }
            else if (ConfigSectionEnum.FileProperties.ToString() == key)
            {
                sectionEnum = ConfigSectionEnum.FileProperties;
            }

            return GetConfigSectionInfo(sectionEnum);
        }

        public static ConfigSectionInfo GetConfigSectionInfo(this ConfigSectionEnum source)
        {
            // Starts from the General section and title and overwrites both only for the two
            // recognised values; any other enum value returns this General result.
            var result = new ConfigSectionInfo(ConfigSectionEnum.General, Resource.GeneralConfigGroup);

            if (source == ConfigSectionEnum.FileReferences)
            {
                result.ConfigSection = source;
                result.ConfigSectionTitle = Resource.FileReferencesConfigGroup;
                return result;
            }

            if (source == ConfigSectionEnum.FileProperties)
            {
                result.ConfigSection = source;
                result.ConfigSectionTitle = Resource.FilePropertiesConfigGroup;
                return result;
            }

            return result;
        }
    }
}

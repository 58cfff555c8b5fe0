/*
 * Attaches display metadata to configuration members and resolves localized text for them.
 * GetDisplayName and GetDescription build a lookup key by appending a fixed suffix to Name and
 * pass it to GetResourceByName, which maps each known key to a property on Resource. The settable
 * DisplayName and Description properties are not read by those two methods.
 */
using JALVIREX.Service.Contracts.Configuration;

namespace JALVIREX.Service.Contracts.Configuration
{
    /// <summary>
    /// AttributeTargets.All lets the attribute sit on any program element; with the default usage
    /// settings it may appear once per element and is inherited.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class ConfigDescriptionAttribute : System.Attribute
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool VisibleToUser { get; set; }
        public bool HasChildren { get; set; }
        public int DisplayOrder { get; set; }
        public string SectionName { get; set; }
        /// <summary>
        /// Example: Name = "Priority" gives the key "PriorityDisplayName", which returns
        /// Resource.PriorityDisplayName. A null Name concatenates to just "DisplayName", which has
        /// no case.
        /// </summary>
        public string GetDisplayName()
        {
            return GetResourceByName(Name + "DisplayName");
        }

        public string GetDescription()
        {
            return GetResourceByName(Name + "Description");
        }

        /// <summary>
        /// The match is exact and case-sensitive, because a switch on a string compares ordinally.
        /// Only the listed key pairs resolve; any other key, such as
        /// "BlockPropertyConfigDisplayName", falls to default.
        /// </summary>
        private string GetResourceByName(string name)
        {
            switch (name)
            {
                case "InstancesDisplayName":
                    return Resource.InstancesDisplayName;

                case "InstancesDescription":
                    return Resource.InstancesDescription;

                case "ProcessesDisplayName":
                    return Resource.ProcessesDisplayName;

                case "ProcessesDescription":
                    return Resource.ProcessesDescription;

                case "LoadOnDemandDisplayName":
                    return Resource.LoadOnDemandDisplayName;

                case "LoadOnDemandDescription":
                    return Resource.LoadOnDemandDescription;

                case "UnloadAfterMinutesOfInactivityDisplayName":
                    return Resource.UnloadAfterMinutesOfInactivityDisplayName;

                case "UnloadAfterMinutesOfInactivityDescription":
                    return Resource.UnloadAfterMinutesOfInactivityDescription;

                case "CacheEnabledDisplayName":
                    return Resource.CacheEnabledDisplayName;

                case "CacheEnabledDescription":
                    return Resource.CacheEnabledDescription;

                case "SupportedExtensionsDisplayName":
                    return Resource.SupportedExtensionsDisplayName;

                case "SupportedExtensionsDescription":
                    return Resource.SupportedExtensionsDescription;

                case "UnsupportedExtensionsDisplayName":
                    return Resource.UnsupportedExtensionsDisplayName;

                case "UnsupportedExtensionsDescription":
                    return Resource.UnsupportedExtensionsDescription;

                case "FilteredExtensionsDisplayName":
                    return Resource.FilteredExtensionsDisplayName;

                case "FilteredExtensionsDescription":
                    return Resource.FilteredExtensionsDescription;

                case "BlockFilterNamesDisplayName":
                    return Resource.BlockFilterNamesDisplayName;

                case "BlockFilterNamesDescription":
                    return Resource.BlockFilterNamesDescription;

                case "PriorityDisplayName":
                    return Resource.PriorityDisplayName;

                case "PriorityDescription":
                    return Resource.PriorityDescription;

                case "ThreadSafeDisplayName":
                    return Resource.ThreadSafeDisplayName;

                case "ThreadSafeDescription":
                    return Resource.ThreadSafeDescription;

                // Unknown keys yield string.Empty rather than null, so callers get no exception
                // but also no text.
                default:
                    return string.Empty;
            }
        }
    }
}

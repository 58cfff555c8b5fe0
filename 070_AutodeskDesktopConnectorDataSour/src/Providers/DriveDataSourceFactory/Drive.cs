/*
 * Describes a drive that a factory offers: its name, owner, property sets, settings and path
 * mappings, which ToProviderViews converts to the provider-view Drive. Equals and GetHashCode
 * depend only on DisplayName and UserId, compared ignoring case under the current culture. Two
 * drives with different properties but the same name and user therefore count as equal.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using ExternalMapping = Autodesk.DesktopConnector.DataSources.API.Common.ExternalMapping;
using V1500 = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    public class Drive
    {
        public Drive(string displayName, string userId,
            IEnumerable<PropertyDefinition> availableProperties,
            IEnumerable<PropertyDefinition> defaultActiveProperties,
            IEnumerable<PropertyDefinition> tooltipProperties,
            IEnumerable<PropertyDefinition> detailsPanelProperties,
            IEnumerable<StringProperty> settings,
            IEnumerable<ExternalMapping> workspaceExternalMappings,
            IEnumerable<DriveMapping> drivePathMappings,
            bool hidden,
            FolderPath workspaceLocation,
            string rootPath)
        {
            DisplayName = displayName;
            UserId = userId;
            AvailableProperties = availableProperties;
            DefaultActiveProperties = defaultActiveProperties;
            TooltipProperties = tooltipProperties;
            DetailsPanelProperties = detailsPanelProperties;
            Settings = settings;
            WorkspaceExternalMappings = workspaceExternalMappings;
            DrivePathMappings = drivePathMappings;
            Hidden = hidden;
            WorkspaceLocation = workspaceLocation;
            RootPath = rootPath;
        }
        /// <summary>
        /// Short form that leaves UserId, the tooltip and details properties, settings, both
        /// mapping lists and WorkspaceLocation null, and sets Hidden to false.
        /// </summary>
        public Drive(string displayName, IEnumerable<PropertyDefinition> availableProperties, IEnumerable<PropertyDefinition> defaultActiveProperties, string rootPath)
            : this(displayName, null, availableProperties, defaultActiveProperties, null, null, null, null, null, false, null, rootPath)
        { }
        private Drive()
        {
        }
        #region Provider Views
        internal V1500.Drive ToProviderViews()
        {
            // Works on a copy, so adding the entry below does not change the
            // WorkspaceExternalMappings sequence itself.
            var externalMappings = new List<ExternalMapping>();
            if (WorkspaceExternalMappings != null)
            {
                externalMappings.AddRange(WorkspaceExternalMappings);
            }
            // A mapping with only the relative path Related data and no Source is appended unless
            // one without a Source already exists. All returns true on an empty list, so a null or
            // empty WorkspaceExternalMappings ends up holding just that entry. A list that already
            // has a Source-less mapping gets nothing added.
            if (externalMappings.All(m => m.Source != null))
            {
                externalMappings.Add(new ExternalMapping(new FolderRelativePath("Related data")));
            }

            var driveMappings = new List<DriveMapping>();
            if (DrivePathMappings != null)
            {
                driveMappings.AddRange(DrivePathMappings);
            }
            // Applies the same rule to drive path mappings, separately from the external ones.
            if (driveMappings.All(m => m.Source != null))
            {
                driveMappings.Add(new DriveMapping(new FolderRelativePath("Related data")));
            }
            // Null property lists stay null through the ?. calls, and a null WorkspaceLocation
            // becomes an empty folder path.
            return new V1500.Drive(DisplayName, UserId, AvailableProperties?.ToProviderViews(), DefaultActiveProperties?.ToProviderViews(), TooltipProperties?.ToProviderViews(), DetailsPanelProperties?.ToProviderViews(), Settings.ToProviderViews(), externalMappings.ToProviderViews(), driveMappings.ToProviderViews(), Hidden, new V1500.FolderPath(WorkspaceLocation?.Value ?? string.Empty), RootPath);
        }
        #endregion
        public string DisplayName { get; set; }
        public string UserId { get; set; }
        public IEnumerable<PropertyDefinition> AvailableProperties { get; set; }
        public IEnumerable<PropertyDefinition> DefaultActiveProperties { get; set; }
        public IEnumerable<PropertyDefinition> TooltipProperties { get; set; }
        public IEnumerable<PropertyDefinition> DetailsPanelProperties { get; set; }
        public IEnumerable<StringProperty> Settings { get; set; }
        public IEnumerable<ExternalMapping> WorkspaceExternalMappings { get; set; }
        public IEnumerable<DriveMapping> DrivePathMappings { get; set; }
        public bool Hidden { get; set; }
        public FolderPath WorkspaceLocation { get; set; }
        public string RootPath { get; set; }
        /// <summary>
        /// Two nulls are equal and null never equals a string; two non-null strings are compared
        /// ignoring case under the current culture.
        /// </summary>
        private static bool SafeEquals(string s1, string s2)
        {
            if (s1 == null)
            {
                return s2 == null;
            }
            if (s2 == null)
            {
                return s1 == null;
            }
            return s1.Equals(s2, System.StringComparison.CurrentCultureIgnoreCase);
        }
        public override bool Equals(object obj)
        {
            var d = obj as Drive;
            return (d != null) && SafeEquals(d.DisplayName, DisplayName) && SafeEquals(d.UserId, UserId);
        }
        /// <summary>
        /// Null and empty values both hash to 0 and the two hashes are summed, so drives equal by
        /// Equals get the same hash; for example "Drive" and "DRIVE", both with a null user, each
        /// give the case-insensitive hash of the name plus 0.
        /// </summary>
        public override int GetHashCode()
        {
            var h1 = string.IsNullOrEmpty(DisplayName) ? 0 : System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(DisplayName);
            var h2 = string.IsNullOrEmpty(UserId) ? 0 : System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(UserId);
            return h1 + h2;
        }
    }
}

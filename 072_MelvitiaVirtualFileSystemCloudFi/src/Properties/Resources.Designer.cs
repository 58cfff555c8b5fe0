namespace Melvitia.VirtualFileSystem.CloudFileApi.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts the Cloud Files drive shows: its shell column values and its workspace-location checks.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("Melvitia.VirtualFileSystem.CloudFileApi.Properties.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string ShellPropertyFileLockedByYou => ResourceManager.GetString("ShellPropertyFileLockedByYou", Culture);

        public static string ISONamingColumnValue_NonCompliant => ResourceManager.GetString("ISONamingColumnValue_NonCompliant", Culture);

        public static string WorkspaceLocationValidationError_NotNtfs => ResourceManager.GetString("WorkspaceLocationValidationError_NotNtfs", Culture);

        public static string WorkspaceLocationValidationError_CloudBasedFolder => ResourceManager.GetString("WorkspaceLocationValidationError_CloudBasedFolder", Culture);
    }
}

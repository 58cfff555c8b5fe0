namespace Melvitia.Connector.ADrive
{
    using System;
    using System.AddIn;
    using System.Collections.Generic;
    using System.IO;

    using Autodesk.Common;
    using Autodesk.Common.IO;
    using Autodesk.DesktopConnector.DataSources.API.Common;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

    using Melvitia.Common.Utilities;
    using Melvitia.Connector.Forge.Common;
    using Melvitia.Connector.ADrive.Paths;

    /// <summary>
    /// Provides the bootstrap code for the drive offline connector.
    /// </summary>
    [AddIn("Drive Offline Provider", Description = "Drive Offline Provider", Publisher = "Autodesk, Inc.")]
    [System.AddIn.Pipeline.QualificationData("UniqueId", "{E260D543-2AEB-4269-A81D-4678E4554656}")]
    public sealed class ADriveOfflineDataSourceBootstrap : OfflineDataSourceBootstrap
    {
        public ADriveOfflineDataSourceBootstrap()
        {
            CerNetFrameworkOnly.InitializeCer("ADriveOffline");

            // The logo is given as a file name, not as an embedded resource like the one the
            // online factory uses.
            var connectorConfiguration = new ForgeOfflineConnectorConfiguration(
                iconName: @"ADrive.ico",
                aboutLink: Constants.AboutLink);

            Implementation = new ADriveOfflineDataSource(connectorConfiguration);
        }
    }

    /// <summary>
    /// Provides the implementation for the offline data source.
    /// </summary>
    internal sealed class ADriveOfflineDataSource : ForgeOfflineDataSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ADriveOfflineDataSource" /> class.
        /// </summary>
        /// <param name="connectorConfiguration">
        /// The connector configuration.
        /// </param>
        public ADriveOfflineDataSource(ForgeOfflineConnectorConfiguration connectorConfiguration) : base(connectorConfiguration)
        {
        }

        /// <summary>Determines whether the specified item is an immutable folder.</summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if the specified item is an immutable folder; otherwise, <c>false</c>.</returns>
        protected override bool IsImmutableFolder(Item item)
        {
            // Base rules come first. The shared-with-me folder is added on top of them as a folder
            // that cannot be changed.
            if (base.IsImmutableFolder(item))
            {
                return true;
            }

            return IsSharedWithMeFolder(item);
        }

        /// <summary>
        /// Determines if the specified item is a project.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Whether the specified item is a project.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if item is null.</exception>
        protected override bool IsItemProject(Item item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Paths are split on backslash. A top-level item is a project unless it is the
            // shared-with-me folder. Inside the shared-with-me folder, each direct child is a
            // project. For example, "Shared\P" is a project, but "A\B" is not.
            var pathElements = item.RelativePath.Value.Split('\\');
            var numElements = pathElements.Length;

            // A single element is a folder at the workspace root.
            if (numElements == 1)
            {
                var dataspaceName = pathElements[0];
                return !IsSharedWithMeFolder(dataspaceName);
            }

            // Two elements count only when the parent is the shared-with-me folder. Any deeper
            // path, or any second level under another folder, is not a project.
            if (numElements == 2)
            {
                var dataspaceName = pathElements[0];
                if (IsSharedWithMeFolder(dataspaceName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Determines if the specified item is a hub.</summary>
        /// <param name="item">The item.</param>
        /// <returns>Whether the specified item is a hub.</returns>
        protected override bool IsItemHub(Item item)
        {
            // There are no hubs in the offline experience
            return false;
        }

        /// <summary>
        /// Hook for implementing provider-specific code for processing each item in organized offline mode.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <exception cref="ArgumentNullException">Thrown if item is null.</exception>
        protected override void ProcessItemForOfflineMode(Item item)
        {
            // Only the shared-with-me folder gets a custom icon. Other items are left as they are.
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Set the icon for the Shared With Me folder
            if (IsSharedWithMeFolder(item))
            {
                // The icon is loaded from the Resources folder next to the assembly, so that file
                // must be deployed with it.
                item.IconFile = IconFile.FromFile(Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, @"Resources\Shared With Me (Offline).ico"));
            }
        }

        /// <summary>
        /// Prefetch related data denotes the process of pulling data to be used during the population phase.
        /// Only files within projects should require related data.
        /// This function derives the items within projects and therefore needing related data from all items selected and determines the path prefix override for such items
        /// based on the project it resides within. For more details on when the related data is used for overriding path prefix for only Inventor files.
        /// The implementation depends on the data source so it is left the derived classes to provide the implementation.
        /// Each data source can have a different structures where some related data might be expected to be downloaded
        /// to a designated folder for usage during population.      
        /// </summary>
        /// <param name="paths">The paths.</param>
        /// <returns>The required related data for a given set of items selected.</returns>
        protected override IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths)
        {
            var pathPrefixOverrideParser = new ADriveRelatedDataPathPrefixOverrideParser();
            return pathPrefixOverrideParser.ComputePathPrefixOverride(paths);
        }

        /// <summary>
        /// Creates or gets inventor project file.
        /// It does this by deriving the project's workspace location from the item's relative path.
        /// </summary>
        /// <param name="relativePathOfItem">The relative path of the item.</param>
        /// <returns>The created or existing inventor project file.</returns>
        protected override FilePath GetOrCreateInventorProjectFile(RelativePath relativePathOfItem)
        {
            // The project is named after the last folder of its workspace location. For example,
            // "root\Shared\P" gives the project "P".
            var name = this.Configuration.Name;
            var workspaceLocation = this.GetWorkspaceLocationFromOrganizedRelativePath(relativePathOfItem);
            var projectName = new System.IO.DirectoryInfo(workspaceLocation).Name;

            // Since we don't have a method in the data source to get an IP file given a project name (as in this example) or project GUID, we will have to do that by findings all files.
            // Instead we can build this file's absolute path from scratch according to our knowledge of the provider's workspace layout.
            return Melvitia.Common.Utilities.General.InventorProjectFile.GetOrCreateInventorProjectFile(null, name, workspaceLocation, projectName);
        }

        /// <summary>
        /// Maps a relative path to the folder of the project that holds it. Under shared-with-me
        /// that is root\Shared\project. Anywhere else it is root\firstElement.
        /// </summary>
        private string GetWorkspaceLocationFromOrganizedRelativePath(RelativePath relativePath)
        {
            FileSystemPath workspaceRootPath = this.Configuration.WorkspaceLocation;
            string workspaceRoot = (string)workspaceRootPath;

            var pathElements = relativePath.Value.Split('\\');
            var numElements = pathElements.Length;

            // String.Split always returns at least one element, so this branch never runs.
            if (numElements == 0)
            {
                return string.Empty;
            }

            var workspaceSubElement = pathElements[0];
            if (IsSharedWithMeFolder(workspaceSubElement))
            {
                // A path that is just the shared-with-me folder has no project, so an empty string
                // is returned.
                if (numElements < 2)
                {
                    return string.Empty;
                }

                var projectName = pathElements[1];
                return Path.Combine(workspaceRoot, workspaceSubElement, projectName);
            }

            return Path.Combine(workspaceRoot, workspaceSubElement);
        }

        /// <summary>
        /// Compares the item's whole relative path, so this only matches the top-level
        /// shared-with-me folder, not anything inside it.
        /// </summary>
        private static bool IsSharedWithMeFolder(Item item)
        {
            return ADriveOfflineDataSource.IsSharedWithMeFolder(item.RelativePath.Value);
        }

        private static bool IsSharedWithMeFolder(string relativePath)
        {
            // The name match ignores case, so "shared with me" in any casing counts as the special
            // folder.
            return Constants.SpecialFolders.SharedWithMeFolderName.Equals(relativePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Exposes the protected overrides so tests can call them directly. Each method simply
        /// forwards to the wrapped data source.
        /// </summary>
        internal sealed class UnitTestWrapper
        {
            /// <summary>
            /// Gets the wrapped offline data source.
            /// </summary>
            public ADriveOfflineDataSource ADriveOfflineDataSource { get; }

            public UnitTestWrapper(ADriveOfflineDataSource adriveOfflineDataSource)
            {
                this.ADriveOfflineDataSource = adriveOfflineDataSource ?? throw new ArgumentNullException(nameof(adriveOfflineDataSource));
            }

            public bool IsImmutableFolder(Item item)
            {
                return this.ADriveOfflineDataSource.IsImmutableFolder(item);
            }

            public bool IsItemProject(Item item)
            {
                return this.ADriveOfflineDataSource.IsItemProject(item);
            }

            public bool IsItemHub(Item item)
            {
                return this.ADriveOfflineDataSource.IsItemHub(item);
            }

            public void ProcessItemForOfflineMode(Item item)
            {
                this.ADriveOfflineDataSource.ProcessItemForOfflineMode(item);
            }

            public IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths)
            {
                return this.ADriveOfflineDataSource.GetOverridePathPrefixForRelatedData(paths);
            }

            public FilePath GetOrCreateInventorProjectFile(RelativePath relativePathOfItem)
            {
                return this.ADriveOfflineDataSource.GetOrCreateInventorProjectFile(relativePathOfItem);
            }
        }
    }
}

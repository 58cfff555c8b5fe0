using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contract for the workspace data source providers.
    /// </summary>
    [AddInContract]
    public interface IWorkspaceDataSourceContract : IDriveDataSourceContract
    {
        /// <summary>
        /// Request to the Workspace data source to create a junction path pointing to the path specified.
        /// </summary>
        /// <param name="junctionPoint">Junction point to create.</param>
        void SetJunctionPoint(FolderPath junctionPoint);

        /// <summary>
        /// Converts the provider-system based relative path to the full path.
        /// </summary>
        /// <param name="relativePath">Relative path of the item.</param>
        /// <returns>The full path of the item.</returns>
        string RelativePathToFullPath(RelativePath relativePath);

        /// <summary>
        /// Requests to the workspace data source to create dummy files
        /// </summary>
        /// <param name="paths">Array of workspace relative paths for which the dummies should be created.</param>
        void CreateDummyFiles(RelativePath[] paths);

        /// <summary>
        /// Asks the workspace data source to fix any references that might not
        /// have been fixed by Inventor API in case of drawing files
        /// </summary>
        /// <param name="fileToFix">The file for which references are to be fixed.</param>
        /// <param name="finalDestinationPath">The path the fileToFix will be moved/copied to.</param>
        /// <param name="inventorProjectFileFullPath">The full path of the Inventor project file.</param>
        /// <param name="updatedReferences">Array of updated references.</param>
        void FixReferences(FilePath fileToFix, FilePath finalDestinationPath, string inventorProjectFileFullPath, UpdatedReference[] updatedReferences);
        
        /// <summary>
        /// Get a path from a source drive path
        /// </summary>
        /// <param name="sourceRelativePath">Relative path on the source drive path</param>
        /// <param name="defaultRelativePath">Default relative path</param>
        /// <param name="pathPrefixOverrides">List of path-path key value mapping for source to configured destination folders</param>
        /// <returns>Relative path on the workspace drive</returns>
        RelativePath GetMappedPath(RelativePath sourceRelativePath, RelativePath defaultRelativePath, RelativePathToRelativePath[] pathPrefixOverrides);

        /// <summary>
        /// Overrides the length of the root path.
        /// </summary>
        /// <param name="length">The new root path length.</param>
        void OverrideRootPathLength(int length);

        /// <summary>
        /// Indicates if given dwgs require an inventor project file
        /// </summary>
        /// <param name="dwgFiles">List of dwg paths on the local machine</param>
        /// <returns>true, if there is atleast one dwg file that needs an ipj, false otherwise.</returns>
        bool DoDwgsRequireInventorProjectFile(FilePath[] dwgFiles);
    }
}

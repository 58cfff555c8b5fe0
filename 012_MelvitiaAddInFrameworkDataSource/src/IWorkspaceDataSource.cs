namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System.CodeDom.Compiler;
    
    /// <summary>
    /// Implement this interface on the data source provider to support workspaces.
    /// </summary>
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IWorkspaceDataSource : IDriveDataSource
    {
        /// <summary>
        /// This is programmatic way to specify the user's workspace folder, in case you need that in your data source code.
        /// </summary>
        void SetJunctionPoint(FolderPath junctionPoint);
        
        /// <summary>
        /// Converts a relative path to a full path.
        /// </summary>
        string RelativePathToFullPath(RelativePath relativePath);
        
        /// <summary>
        /// Creates dummy files of the specified size with the specified (relateive) paths inside the workspace. There are typically a lot of these in a dependency tree, and they are used to breadth-search the tree for file fixing of original paths.
        /// </summary>
        void CreateDummyFiles(RelativePath[] paths);
        
        /// <summary>
        /// Fixes the references, allowing each provider to make changes to the references if it knows how (eg. DWGs fixed by Inventor da).
        /// </summary>
        void FixReferences(FilePath fileToFix, FilePath finalDestinationPath, string inventorProjectFileFullPath, UpdatedReference[] updatedReferences);
        
        /// <summary>
        /// Get's a mapped path, taking account of overrides
        /// </summary>
        RelativePath GetMappedPath(RelativePath sourceRelativePath, RelativePath defaultRelativePath, RelativePathToRelativePath[] pathPrefixOverrides);
        
        /// <summary>
        /// Overrides root path length.
        /// </summary>
        /// <param name="length">new length</param>
        void OverrideRootPathLength(int length);
        
        /// <summary>
        /// Returns whether DWGs require an Inventor project file (some settings require an associated .ipj file).
        /// </summary>
        bool DoDwgsRequireInventorProjectFile(FilePath[] dwgFiles);
    }
}

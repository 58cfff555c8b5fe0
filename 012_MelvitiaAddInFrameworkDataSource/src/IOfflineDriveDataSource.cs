namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;
    using System.CodeDom.Compiler;
    
    /// <summary>
    /// Also implement this interface to supply support for offline mode in your data source provider.
    /// </summary>
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IOfflineDriveDataSource : IDriveDataSource
    {
        /// <summary>
        /// Initializes offline mode
        /// </summary>
        /// <param name="workspaceLocation">The applications extracted pipelines folder</param>
        void InitializeOfflineMode(DateTime oldestFileAllowed, string workspaceLocation);
        
        /// <summary>
        /// Returns a list of changes that occurred while the workspace was offline.
        /// </summary>
        OfflineComputedChanges ComputeChangesWhileOffline(ExecutionContext context);
    }
}

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInBase()]
    public interface IOfflineDriveDataSource : IDriveDataSource
    {
        void InitializeOfflineMode(DateTime oldestFileAllowed, string workspaceLocation);

        OfflineComputedChanges ComputeChangesWhileOffline(ExecutionContext context);
    }
}

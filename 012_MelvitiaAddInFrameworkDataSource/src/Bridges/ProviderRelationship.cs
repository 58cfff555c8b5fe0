namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum ProviderRelationship
    {
        SourceIsWorkspaceForDestination,
        DestinationIsWorkspaceForSource,
        SourceAndDestinationAreUnrelated,
    }
}

namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum LocalState
    {
        New,
        Stale,
        Modified,
        Cached,
        NotCached,
        Error,
        Conflict,
        NotApplicable,
        NonNewFolder,
    }
}

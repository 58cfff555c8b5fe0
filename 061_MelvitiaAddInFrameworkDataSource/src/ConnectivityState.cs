namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum ConnectivityState : int
    {
        Online = 0,

        Offline = 1,
    }
}

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum DataFormatStatus : int
    {
        Supported = 0,

        NotSupported = 1,

        Incompatible = 2,
    }
}

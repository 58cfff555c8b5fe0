namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum CommandStatus : int
    {
        Success = 0,

        FailWithMessage = 1,

        Async = 2,

        Cancelled = 3,
    }
}

namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.Flags()]
    public enum FileOperations : int
    {
        None = 0,

        Move = 1,

        Copy = 2,
    }
}

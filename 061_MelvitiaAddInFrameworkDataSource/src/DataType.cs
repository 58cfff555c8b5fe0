namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum DataType : int
    {
        Boolean = 0,

        DateTime = 1,

        Decimal = 2,

        ImageInfo = 3,

        Long = 4,

        String = 5,
    }
}

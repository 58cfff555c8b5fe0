namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum DataTypeEnum
    {
        Bool = 0,
        Numeric = 1,
        String = 2,
        DateTime = 3,
        Image = 4,
    }
}

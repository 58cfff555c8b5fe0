namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum PropertyDataType
    {
        Bool = 0,
        Integer = 1,
        String = 2,
    }
}

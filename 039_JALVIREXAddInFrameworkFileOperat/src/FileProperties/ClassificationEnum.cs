namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum ClassificationEnum
    {
        None = 0,
        Standard = 1,
        Custom = 2,
    }
}

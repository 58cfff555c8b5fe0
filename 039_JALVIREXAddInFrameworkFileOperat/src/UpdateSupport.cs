namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum UpdateSupport
    {
        False = 0,
        True = 1,
    }
}

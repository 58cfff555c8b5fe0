namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum ProcessesType
    {
        Single = 0,
        PerInstance = 1,
    }
}

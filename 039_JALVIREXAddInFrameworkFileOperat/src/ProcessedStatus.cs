namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum ProcessedStatus
    {
        NotProcessed = 0,
        ProcessedWithErrors = 1,
        Processed = 2,
    }
}

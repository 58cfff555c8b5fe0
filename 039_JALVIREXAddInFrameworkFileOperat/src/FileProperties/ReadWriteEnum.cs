namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum ReadWriteEnum
    {
        None = 0,
        Read = 1,
        ReadAndWrite = 2,
    }
}

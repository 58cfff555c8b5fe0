namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IIcon
    {
        byte[] Content
        {
            get;
        }

        IconFile File
        {
            get;
        }
    }
}

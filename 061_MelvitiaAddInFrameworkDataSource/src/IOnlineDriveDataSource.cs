namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System.CodeDom.Compiler;

    /// <summary>
    /// A data source provider that works online; it adds nothing to <see cref="IDriveDataSource"/>.
    /// </summary>
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [System.AddIn.Pipeline.AddInBase()]
    public interface IOnlineDriveDataSource : IDriveDataSource
    {
    }
}

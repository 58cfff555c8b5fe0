namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System.CodeDom.Compiler;

    /// <summary>
    /// A data source provider that works online; it adds nothing to <see cref="IDriveDataSource"/>.
    /// </summary>
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IOnlineDriveDataSource : IDriveDataSource
    {
    }
}

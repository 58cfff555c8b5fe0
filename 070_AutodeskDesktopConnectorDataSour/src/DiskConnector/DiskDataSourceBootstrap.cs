namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    using System.AddIn;
    using System.AddIn.Pipeline;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources;

    /// <summary>
    /// Add-in bootstrap of the disk data source: a drive's workspace, a folder on the local file system.
    /// </summary>
    [AddIn(Constants.Provider.AddInName, Description = Constants.Provider.Description, Publisher = Constants.Publisher)]
    [QualificationData("UniqueId", Constants.ProviderIdString)]
    public sealed class DiskDataSourceBootstrap : WorkspaceDataSourceBootstrap
    {
        public DiskDataSourceBootstrap()
        {
            Implementation = new BaseDiskDataSource();
        }
    }
}

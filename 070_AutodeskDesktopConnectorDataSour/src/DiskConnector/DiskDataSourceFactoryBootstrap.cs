namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    using System.AddIn;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory;

    /// <summary>
    /// Add-in bootstrap of the disk factory, which the host requires among the data-source factories.
    /// </summary>
    [AddIn("Disk Factory", Description = Constants.Information.Description, Publisher = Constants.Publisher)]
    public sealed class DiskDataSourceFactoryBootstrap : DriveDataSourceFactoryBootstrap
    {
        public DiskDataSourceFactoryBootstrap()
        {
            Implementation = new DiskDataSourceFactory();
        }
    }
}

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    using System;
    using Autodesk.DesktopConnector.DataSources.API.Common;
    using Autodesk.DesktopConnector.DataSources.API.Properties;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory;

    /// <summary>
    /// Factory of the disk data source. Its drives are the workspaces the core creates for every drive, so it is not
    /// offered in the connect menu and creates no user drive.
    /// </summary>
    public sealed class DiskDataSourceFactory : DriveDataSourceFactory
    {
        public override string RequestIdName => "DSK";

        public override string LoggingTag => "Disk";

        public override FactoryInformation GetInformation()
        {
            return new FactoryInformation(Resources.DiskAdapter, Resources.DiskAdapterDescription, new Icon(Resources.FolderIcon),
                "Autodesk.DataSourceType.Disk", Constants.ProviderId, Guid.Empty, new FactoryCapabilities { AppearInConnectToMenu = false });
        }

        public override Drive CreateUserDrive(ExecutionContext executionContext)
        {
            throw new NotSupportedException();
        }
    }
}

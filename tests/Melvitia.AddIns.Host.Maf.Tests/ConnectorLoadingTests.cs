using System;
using System.AddIn.Hosting;
using Melvitia.AddIns.Host.Maf.DataSourceHost;
using Xunit;

namespace Melvitia.AddIns.Host.Maf.Tests
{
    /// <summary>
    /// The connectors' data sources, found in the add-in pipeline laid out next to the tests as in the tray's folder,
    /// carry the ids of their factories (the tray's tests load the factories themselves through the tray's container).
    /// </summary>
    public class ConnectorLoadingTests
    {
        [Fact]
        public void QualificationDataReader_ReadsTheUniqueIdsOfTheirFactoriesTheSourcesCarry()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;

            var token = Assert.Single(AddInStore.FindAddIns(typeof(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IOnlineDriveDataSource), root, root));
            // The disk source is every drive's workspace; the core finds it under the disk factory's id.
            var disk = Assert.Single(AddInStore.FindAddIns(typeof(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IWorkspaceDataSource), root, root));

            Assert.Equal("Drive", token.Name);
            Assert.Equal(ADriveId, new QualificationDataReader(token, new[] { ADriveId }).UniqueId);
            Assert.Equal(DiskId, new QualificationDataReader(disk, new[] { DiskId }).UniqueId);
        }

        private static readonly Guid DiskId = new Guid("FB56F0D8-9804-4876-97B7-45A33F989B46");

        private static readonly Guid ADriveId = new Guid("E964FEB4-53A9-46D0-B2E7-E78E37F1A67F");
    }
}

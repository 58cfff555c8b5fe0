using System;
using System.AddIn.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.AddIns.Host.Maf.DataSourceHost;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Net;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.AddIns.Host.Maf.Tests
{
    /// <summary>
    /// The connector loader finds the drive data-source factories in the add-in pipeline laid out next to the tests as
    /// in the tray's folder, activates each through it and reaches it through its host view.
    /// </summary>
    public class ConnectorLoadingTests
    {
        [Fact]
        public async Task LoadFactoryInstances_ActivatesTheDriveConnectorThroughThePipeline()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // The connector reads its services' addresses from Settings.xml beside it; none ships.
            System.IO.File.WriteAllText(Path.Combine(root, "AddIns", "ADrive", "Settings.xml"),
                "<Settings><Setting Key=\"DriveMicroserviceURI\" Value=\"http://127.0.0.1:9/drive\" /></Settings>");
            using var services = new ServiceCollection()
                .AddMelvitiaAddInsHostMaf()
                .AddSingleton<IAddInUtilsSettings>(new Settings())
                .AddSingleton<ICoreServices>(new Core())
                .AddSingleton<IConnectivityManager>(new Online())
                .BuildServiceProvider();
            // As the tray's start creates it: the pipeline root is the program's folder.
            var loader = ActivatorUtilities.CreateInstance<DataSourceConnectorLoaderMaf>(services, new FolderPath(root), new FolderPath[0], CultureInfo.InvariantCulture);

            var factories = (await loader.LoadFactoryInstancesAsync(new FolderPath(Path.GetTempPath()), new Host())).ToList();
            try
            {
                // Its id and type are the connector's answer to GetInformation, asked through the host view.
                var drive = Assert.Single(factories);
                Assert.Equal(ADriveId, drive.UniqueId);
                Assert.Equal("Autodesk.DataSourceType.Drive", drive.ConnectorType);
            }
            finally
            {
                factories.ForEach(f => f.Shutdown());
            }
        }

        [Fact]
        public void QualificationDataReader_ReadsTheUniqueIdTheDriveSourceCarries()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;

            var token = Assert.Single(AddInStore.FindAddIns(typeof(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IOnlineDriveDataSource), root, root));

            Assert.Equal("Drive", token.Name);
            Assert.Equal(ADriveId, new QualificationDataReader(token, new[] { ADriveId }).UniqueId);
        }

        private static readonly Guid ADriveId = new Guid("E964FEB4-53A9-46D0-B2E7-E78E37F1A67F");

        private sealed class Settings : IAddInUtilsSettings
        {
            public System.AddIn.Hosting.Platform AddInPlatform => System.AddIn.Hosting.Platform.Host;

            public TimeSpan? AddInStartupTimeout => TimeSpan.FromSeconds(60);

            public int AddInStartupRetries => 1;
        }

        private sealed class Core : ICoreServices
        {
            public ILogger Logger => null;

            public void ShowBalloonNotification(string title, string message, NotificationIcon icon)
            {
            }
        }

        private sealed class Online : IConnectivityManager
        {
            public ConnectivityState QueryConnectivity() => ConnectivityState.Online;
        }

        private sealed class Host : IHostInformation
        {
            public Version VersionNumber => new Version(1, 0);

            public string Bitness => "64";

            public string Ring => "Production";

            public SingleSignOnEnvironment SingleSignOnEnvironment => SingleSignOnEnvironment.Production;
        }
    }
}

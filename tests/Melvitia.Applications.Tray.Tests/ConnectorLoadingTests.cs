using System;
using System.AddIn.Hosting;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.AddIns.Host.Maf;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Utilities.Net;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// The tray's connector loader, from the tray's own container, finds the drive data-source factories in the add-in
/// pipeline laid out next to the tests as in the tray's folder, activates each in its add-in process through the
/// pipeline and reaches it through its host view.
/// </summary>
[Collection(nameof(TrayFixture))]
public sealed class ConnectorLoadingTests
{
    private static readonly Guid DiskId = new("FB56F0D8-9804-4876-97B7-45A33F989B46");
    private static readonly Guid ADriveId = new("E964FEB4-53A9-46D0-B2E7-E78E37F1A67F");
    private readonly TrayFixture _tray;

    public ConnectorLoadingTests(TrayFixture tray)
    {
        _tray = tray;
    }

    private sealed class Online : IConnectivityManager
    {
        public ConnectivityState QueryConnectivity() => ConnectivityState.Online;
    }

    private sealed class Host : IHostInformation
    {
        public Version VersionNumber => new(1, 0);
        public string Bitness => "64";
        public string Ring => "Production";
        public SingleSignOnEnvironment SingleSignOnEnvironment => SingleSignOnEnvironment.Production;
    }

    [Fact]
    public async Task The_tray_loads_the_disk_and_drive_connectors_through_the_add_in_pipeline()
    {
        // The drive connector reads the Settings.xml laid out beside it as it ships, its addresses not filled in.
        // Built as the tray's registration builds it, from the tray's container; its connectivity manager is the server
        // core's, which Mono can't build (072's Registrar reads WindowsIdentity.User), so here one answers online.
        var loader = ActivatorUtilities.CreateInstance<DataSourceConnectorLoaderMaf>(_tray.Provider,
            new FolderPath(AppDomain.CurrentDomain.BaseDirectory), TrayConfigurationSettings.AlternateAddInPaths,
            _tray.Provider.GetRequiredService<ICultureInfoProvider>().GetCultureInfo(), new Online());

        var factories = (await loader.LoadFactoryInstancesAsync(new FolderPath(Path.GetTempPath()), new Host())).ToList();
        try
        {
            // Each answers through its host view: its id and type come from its GetInformation, its tray menus from a
            // call the host wraps.
            var byId = factories.ToDictionary(f => f.UniqueId);
            Assert.Equal(2, byId.Count);
            Assert.Equal("Autodesk.DataSourceType.Disk", byId[DiskId].ConnectorType);
            Assert.Equal("Autodesk.DataSourceType.Drive", byId[ADriveId].ConnectorType);
            // Each runs from its own add-in folder, though the disk connector's assembly is laid out with the drive one's too.
            Assert.Equal("Disk", Path.GetFileName(Path.GetDirectoryName(byId[DiskId].InstallLocation)));
            Assert.Equal("ADrive", Path.GetFileName(Path.GetDirectoryName(byId[ADriveId].InstallLocation)));
            Assert.All(factories, f => Assert.Empty(f.GetCustomTrayMenus()));
        }
        finally
        {
            factories.ForEach(f => f.Shutdown());
        }
    }

    [Fact]
    public void The_bridges_file_the_tray_ships_lists_the_bridges_laid_out_in_its_add_in_pipeline()
    {
        // The core loads the bridges the file lists (by name and version) and reports each one found that it doesn't list.
        var listed = new Melvitia.Server.Core.Configuration.ConfigurationManager().DataSourceBridge.LoadDataSourceBridgeConfiguration();
        var laidOut = AddInStore.FindAddIns(typeof(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.IDataSourceBridge), AppDomain.CurrentDomain.BaseDirectory);

        Assert.Equal(laidOut.Select(t => (t.Name, t.Version)), listed.Select(b => (b.BridgeName, b.Version)));
    }
}

using System;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma;
using Melvitia.RemoteFileSystem.L2FS;
using Melvitia.Server.Core.Service;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

[Collection(nameof(TrayFixture))]
public class ProgramRegistrationTests
{
    private readonly TrayFixture _tray;

    public ProgramRegistrationTests(TrayFixture tray)
    {
        _tray = tray;
    }

    /// <summary>
    /// Runs without the test's synchronization context, as the tray's Main builds its container before any
    /// UI context exists (some services start loops that never end, which the test's context would wait for).
    /// </summary>
    [Fact]
    public Task TheStartsServicesThatNeedNoWpfAreBuiltFromTheTraysOwnRegistrations() => Task.Run(() =>
    {
        var services = _tray.Provider;

        Assert.NotNull(services.GetRequiredService<IIsOkToRunConstraint>());
        Assert.NotNull(services.GetRequiredService<IUserConfigurationValidator>());
        Assert.NotNull(services.GetRequiredService<ILoginManager>());
        // The server core and the add-in loader (through the connectivity manager) need the sync-root registrar, whose
        // constructor reads WindowsIdentity.User: Mono doesn't implement it, so their build stops at that step here.
        foreach (var needsTheUsersSid in new[] { typeof(IMelvitiaServices), typeof(IDataSourceConnectorLoader) })
        {
            var stop = Assert.Throws<NotImplementedException>(() => services.GetRequiredService(needsTheUsersSid));
            Assert.Contains("CloudFileApi.Registrar..ctor", stop.StackTrace);
        }

        var factories = services.GetRequiredService<IDriveTypeServiceSelector<IRemoteFileSystemFactory>>();
        Assert.IsType<L2FSRemoteFileSystemFactory>(factories.Select("Autodesk.DataSourceType.Fusion"));
        Assert.IsType<FormaRemoteFileSystemFactory>(factories.Select("Autodesk.DataSourceType.BIMDocs"));
        var remoteFileSystems = services.GetRequiredService<IDriveTypeServiceSelector<IRemoteFileSystem>>();
        Assert.Equal("Autodesk.DataSourceType.Fusion", remoteFileSystems.Select("Autodesk.DataSourceType.Fusion").RemoteFileSystemType);
        Assert.Equal("Autodesk.DataSourceType.BIMDocs", remoteFileSystems.Select("Autodesk.DataSourceType.BIMDocs").RemoteFileSystemType);
    });

    /// <summary>The kinds the import, the sync engine, the upload's gatherer and the reference explorer ask for.</summary>
    [Theory]
    [InlineData(InventorProjectResolverType.X86)]
    [InlineData(InventorProjectResolverType.Remote)]
    [InlineData(InventorProjectResolverType.COM)]
    [InlineData(InventorProjectResolverType.InventorActiveDocument)]
    public Task EachInventorResolverKindACallerAsksForIsBuilt(InventorProjectResolverType kind) => Task.Run(() =>
        Assert.IsType<InventorProjectResolver>(_tray.Provider.GetRequiredService<IInventorProjectResolverFactory>().Create(kind)));

    [Fact]
    public Task TheTestSignInEnvironmentReadsAsTest() => Task.Run(() =>
        Assert.Equal(SingleSignOnEnvironment.Test, _tray.Provider.GetRequiredService<ILoginManager>().Environment));
}

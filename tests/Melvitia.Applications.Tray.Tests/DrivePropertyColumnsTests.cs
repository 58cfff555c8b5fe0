using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.ShellBoost;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Core.ProjectManager;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.ShellBoost;
using Melvitia.VirtualFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// Explorer's columns for a mounted drive: the server serves the drive's property definitions from the drive's settings
/// (the core's size, author and local state, plus the drive type's own), the tray turns them into shell columns, and the
/// shell extension reads an item's size by its column's type.
/// </summary>
[Collection(nameof(TrayFixture))]
public class DrivePropertyColumnsTests
{
    private readonly TrayFixture _tray;

    public DrivePropertyColumnsTests(TrayFixture tray)
    {
        _tray = tray;
    }

    [Theory]
    [InlineData("Autodesk.DataSourceType.Fusion")]
    [InlineData("Autodesk.DataSourceType.BIMDocs")]
    public void A_mounted_drive_lists_its_columns_and_a_size_is_read_as_a_number(string driveType)
    {
        var driveId = Guid.NewGuid();
        using var scope = _tray.Provider.CreateScope();
        // The drive's settings as the drive mounter builds them: its scope gets the drive's configuration first (the
        // initializer is internal to the core, so it is reached by its type).
        var initializerType = typeof(IDriveSelector).Assembly.GetType("Melvitia.Core.Drive.VirtualFileSystemConfigurationInitializer", true);
        initializerType.GetMethod("Initialize").Invoke(scope.ServiceProvider.GetRequiredService(initializerType), new object[]
        {
            driveId, "Drive", new FolderPath(Path.Combine(Path.GetTempPath(), "drive-" + driveId.ToString("N"))), new FilePath(Path.Combine(Path.GetTempPath(), "drive.ico")),
            driveType, "drive-" + driveId.ToString("N"), VirtualFileSystemType.Shell,
        });
        var settings = scope.ServiceProvider.GetRequiredService<IDriveSettings>();
        var drive = AnsweringStandIn.Create<IMountedDrive>(("get_Settings", _ => settings));
        var service = DesktopConnectorService.Create(
            AnsweringStandIn.Create<IDataSourceManager>(), AnsweringStandIn.Create<IFacilities>(), AnsweringStandIn.Create<IPropertyHelper>(),
            AnsweringStandIn.Create<IProcessValidator>(), AnsweringStandIn.Create<IDriveSelector>(("FindDriveByInstanceId", args => (Guid)args[0] == driveId ? drive : null)),
            AnsweringStandIn.Create<ISubscriptionToProjectMapper>(), AnsweringStandIn.Create<IProjectManager>(), AnsweringStandIn.Create<IReadOnlySubscriptionManager>(),
            AnsweringStandIn.Create<ISubscriber>(), AnsweringStandIn.Create<ISubscriptionSyncTracker>(), AnsweringStandIn.Create<IValidatedFeatureFlags>());
        var shell = new ShellHostApplication(service, NoOpLogger.Instance, new FolderPath(Path.GetTempPath()));

        var columns = shell.GetPropertyDefinitions(AnsweringStandIn.Create<IShellExecutionContext>(("get_DriveId", _ => driveId))).ToList();

        Assert.Equal(settings.PropertySettings.AvailablePropertyDefinitions.Select(p => p.Id), columns.Select(c => c.Id));
        var size = columns.Single(c => c.Id == "System.Size");
        Assert.True(size.OnByDefault);
        Assert.Equal(2048L, ShellItemCommon.GetTypeSafePropertyValue(NoOpLogger.Instance, size, new Dictionary<string, string> { ["System.Size"] = "2048" }));
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.ShellBoost;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.DataIngestion;
using Melvitia.Core.Drive;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Xunit;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>A placeholder's download through the drive, with the analytics the tray attaches to each drive it mounts.</summary>
public sealed class DriveDownloadAnalyticsTests
{
    [Fact]
    public async Task A_download_through_the_drive_reports_its_start_and_success_with_the_files_extension_and_drive_type()
    {
        var file = new FilePath(Path.Combine(Path.GetTempPath(), "Bridge", "plan.txt"));
        var drive = new MountedDrive(AnsweringStandIn.Create<IDriveSettings>(("get_DriveType", _ => "Autodesk.DataSourceType.Fusion")),
            AnsweringStandIn.Create<IMenuFacilitator>(), AnsweringStandIn.Create<IDropMenuFacilitator>(),
            AnsweringStandIn.Create<IVirtualFileSystemDispatcher>(),
            AnsweringStandIn.Create<ISyncManager>(), AnsweringStandIn.Create<IFileSystemItemStatusResolver>(), NoOpLogger.Instance,
            AnsweringStandIn.Create<IFileSystemOutOfProcess>(), AnsweringStandIn.Create<Melvitia.Common.Contracts.Interfaces.IFileSystem>(), AnsweringStandIn.Create<IRemoteFileSystemResolver>(),
            AnsweringStandIn.Create<IThumbnailProvider>(), AnsweringStandIn.Create<ISubscriptionManager>(), AnsweringStandIn.Create<IDataIngestionLocationValidator>(),
            AnsweringStandIn.Create<IStartupScanSettledEvents>());
        var analytics = DispatchProxy.Create<IAnalytics, UploadWithReferencesDropAnalyticsTests.Recorder>();
        // As the tray's drive mounter attaches it to a mounted drive.
        using var _ = (IDisposable)new DriveAnalyticsFactory(analytics).CreateAnalyticsForDrive(drive);

        await drive.DownloadAsync(ExecutionContext.Empty, file, new FileSystemId("file-1", "f"), new MemoryStream(), CancellationToken.None);

        Assert.Equal(new[] { ("FileDownloadStarted", ".txt", "Autodesk.DataSourceType.Fusion"), ("FileDownloadSuccess", ".txt", "Autodesk.DataSourceType.Fusion") },
            ((UploadWithReferencesDropAnalyticsTests.Recorder)(object)analytics).Events.Select(e => (e.Action, e.Label, e.CustomDimensions[AnalyticsCustomDimensions.DriveType])));
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.RemoteFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// The drives' jobs on the tray's own container, signed in and pointed at the cloud stand-in, as far as Mono carries
/// them: mounting a drive (its sync root, hydration, sync jobs) needs the sync-root registrar, which Mono can't build.
/// </summary>
[Collection(nameof(TrayFixture))]
public sealed class DriveJobsTests
{
    private const string Fusion = "Autodesk.DataSourceType.Fusion";
    private const string Docs = "Autodesk.DataSourceType.BIMDocs";
    private static readonly ExecutionContext Context = new ExecutionContext();
    private readonly TrayFixture _tray;

    public DriveJobsTests(TrayFixture tray)
    {
        _tray = tray;
    }

    private async Task<ServiceProvider> SignedInTrayAsync()
    {
        await _tray.Provider.GetRequiredService<ILoginManager>().InitializeAsync();
        return _tray.Provider;
    }

    /// <summary>Seeds the cloud stand-in through its own routes.</summary>
    internal static async Task<JObject> SeedAsync(TrayFixture tray, string path, object body)
    {
        using var http = new HttpClient();
        var response = await http.PostAsync(new Uri(tray.Server.BaseAddress, path), new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
        response.EnsureSuccessStatusCode();
        return JObject.Parse(await response.Content.ReadAsStringAsync());
    }

    private static async Task<RemoteFileSystemItem> ProjectAsync(IRemoteFileSystem drive, string hubName)
    {
        var hub = (await drive.GetChildrenAsync(Context, drive.RootFolderId, CancellationToken.None)).Items.Single(h => h.Name.Value == hubName);
        return (await drive.GetChildrenAsync(Context, hub.Id, CancellationToken.None)).Items.Single();
    }

    [Fact]
    public async Task Each_drive_type_lists_its_hubs_and_projects_up_to_the_drive_mounter()
    {
        var hub = await SeedAsync(_tray, "cw/hubs", new { hubName = "Design hub", source = "fusion" });
        await SeedAsync(_tray, "cw/projects", new { projectName = "Bridge", hubUrn = (string)hub["id"], source = "fusion", sourceId = "urn:root", l2fsUrl = _tray.Server.BaseAddress + "l2fs/collections/c1/filesystems/fs1" });
        var docsHub = await SeedAsync(_tray, "dm/_hubs", new { name = "Docs hub", edition = "bim" });
        await SeedAsync(_tray, "dm/_projects", new { hubId = (string)docsHub["data"]["id"], name = "Tower" });
        var provider = await SignedInTrayAsync();

        // Lighting the entitled drives up mounts them through the sync-root registrar, whose constructor reads
        // WindowsIdentity.User, which Mono doesn't implement: the drive mounter stops at that step here.
        Assert.Contains("CloudFileApi.Registrar..ctor", Assert.Throws<NotImplementedException>(() => provider.GetRequiredService<IDriveMounter>()).StackTrace);

        var drives = provider.GetRequiredService<IRemoteFileSystemResolver>();
        Assert.Equal("Bridge", (await ProjectAsync(drives.GetRemoteFileSystem(Fusion), "Design hub")).Name.Value);
        Assert.Equal("Tower", (await ProjectAsync(drives.GetRemoteFileSystem(Docs), "Docs hub")).Name.Value);
    }

    [Fact]
    public async Task The_Docs_drive_creates_a_folder_uploads_downloads_renames_and_deletes_a_file_in_a_project()
    {
        var hub = await SeedAsync(_tray, "dm/_hubs", new { name = "Site hub", edition = "bim" });
        await SeedAsync(_tray, "dm/_projects", new { hubId = (string)hub["data"]["id"], name = "Tower" });
        var provider = await SignedInTrayAsync();
        var drive = provider.GetRequiredService<IRemoteFileSystemResolver>().GetRemoteFileSystem(Docs);
        var local = Path.GetTempFileName();
        System.IO.File.WriteAllText(local, "plan v1");

        var folder = (await drive.CreateFolderAsync(Context, (await ProjectAsync(drive, "Site hub")).Id, new FileSystemName("Plans"), CancellationToken.None)).ResultFolder;
        var file = (await drive.CreateFileAsync(Context, folder.Id, new FileSystemName("plan.txt"), Array.Empty<IFileSystemReference>(), Array.Empty<IFileSystemReference>(), new FilePath(local), CancellationToken.None)).ResultFile;
        using var content = new MemoryStream();
        await drive.DownloadAsync(Context, file.Id, content, CancellationToken.None);
        var renamed = (await drive.MoveFileToAsync(Context, file.Id, new FileSystemName("plan-a.txt"), folder.Id, null, CancellationToken.None)).ResultFile;
        await drive.DeleteFileAsync(Context, renamed.Id, CancellationToken.None);

        Assert.Equal(folder.Id, file.ParentId);
        Assert.Equal("plan v1", Encoding.UTF8.GetString(content.ToArray()));
        Assert.Equal("plan-a.txt", renamed.Name.Value);
        Assert.Contains(_tray.Server.Log, l => l.StartsWith("POST /dm/ImmutableDeleteItem", StringComparison.Ordinal));
    }
}

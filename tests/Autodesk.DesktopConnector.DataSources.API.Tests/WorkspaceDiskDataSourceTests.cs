using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources;
using Xunit;
using Views = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Tests
{
    /// <summary>
    /// The disk data source as a drive's workspace: the host lists its folders and reads the
    /// identity that an upload from the workspace leaves next to a file.
    /// </summary>
    public sealed class WorkspaceDiskDataSourceTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "dscapi-ws-" + Guid.NewGuid().ToString("N"));
        private readonly string _icons = Path.Combine(Path.GetTempPath(), "dscapi-icons-" + Guid.NewGuid().ToString("N"));
        private readonly WorkspaceBootstrap _workspace = new WorkspaceBootstrap { Implementation = new BaseDiskDataSource() };

        public WorkspaceDiskDataSourceTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "Project", "Drawings"));
            File.WriteAllText(Path.Combine(_root, "Project", "plan.dwg"), "plan");
            Initialize(_workspace, null, null);
        }

        private void Initialize(WorkspaceDataSourceBootstrap workspace, Views.ExternalMapping[] externalMappings, Views.ExternalMapping[] providerMappings) =>
            workspace.Initialize(Context(), new Views.ProviderInitializationInformation(_root, _root, _icons, Guid.NewGuid(), "Workspace", new HostServices(new HostLogger()),
                externalMappings, providerMappings, null, null, new Views.ProxySettings(Views.ProxyType.None, null, 0), "en-US", Views.ConnectivityState.Online,
                DateTime.MinValue, Views.SingleSignOnEnvironment.Production));

        public void Dispose()
        {
            Directory.Delete(_root, true);
            Directory.Delete(_icons, true);
        }

        private static Views.ExecutionContext Context(params Views.KeyValuePair[] instructions) =>
            new Views.ExecutionContext(IntPtr.Zero, "test", Guid.NewGuid(), instructions);

        private Views.Item Folder(string relativePath) =>
            new Views.Item(Path.Combine(_root, relativePath), Path.GetFileName(relativePath), relativePath, DateTime.UtcNow, DateTime.UtcNow, true, true, false,
                new Views.IconFile(string.Empty, null), null, null);

        [Fact]
        public void Host_ListsTheWorkspaceFolders()
        {
            var root = _workspace.GetInformation().Root;
            Assert.True(File.Exists(root.IconFile.FullPath));

            var children = _workspace.GetChildren(Context(), Folder("Project"), false);

            Assert.Equal(new[] { "Drawings", "plan.dwg" }, children.Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray());
            // Listed online, a workspace's folders and files can be renamed and moved.
            Assert.All(children, c => Assert.True(c.CanRename && c.CanMove, c.Name));
            var plan = children.Single(c => c.Name == "plan.dwg");
            Assert.False(plan.IsContainer);
            Assert.Equal(Path.Combine(_root, "Project", "plan.dwg").ToUpperInvariant(), plan.Id);
            Assert.Equal(new[] { "Drawings" }, _workspace.GetChildren(Context(), Folder("Project"), true).Select(c => c.Name).ToArray());
        }

        [Fact]
        public void UploadFromTheWorkspace_LeavesTheFilesIdentity()
        {
            var plan = Path.Combine(_root, "Project", "plan.dwg");
            var adjust = new Views.KeyValuePair("AdjustForCFile", "True");

            var before = _workspace.GetItemsByPaths(Context(adjust), new[] { new Views.RelativePath(Path.Combine("Project", "plan.dwg")) }).Single();
            Assert.Contains(before.State, s => s.Key == "MissingCFile" && s.Value == bool.TrueString);

            var info = new FileInfo(plan);
            var serverTime = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Local);
            _workspace.ExecuteMethod(Context(), "UploadFromWorkspaceCompleted", new[]
            {
                new Views.KeyValuePair("Id", plan),
                new Views.KeyValuePair("CreateTime", serverTime.ToString(CultureInfo.CurrentCulture)),
                new Views.KeyValuePair("LastModifiedTime", serverTime.ToString(CultureInfo.CurrentCulture)),
                new Views.KeyValuePair("SourceCreateTime", info.CreationTime.ToString("o", CultureInfo.InvariantCulture)),
                new Views.KeyValuePair("SourceLastModifiedTime", info.LastWriteTime.ToString("o", CultureInfo.InvariantCulture)),
                new Views.KeyValuePair("SourceOriginalChecksum", "1234"),
                new Views.KeyValuePair("CFileMetaProperty:PartNumber", "P-7"),
            });

            var after = _workspace.GetItemsByPaths(Context(adjust), new[] { new Views.RelativePath(Path.Combine("Project", "plan.dwg")) }).Single();
            Assert.DoesNotContain(after.State, s => s.Key == "MissingCFile");
            Assert.Contains(after.State, s => s.Key == "OriginalChecksum" && s.Value == "1234");
            Assert.Contains(after.State, s => s.Key == "CFileMetaProperty:PartNumber" && s.Value == "P-7");
            Assert.Contains(after.State, s => s.Key == "FileName" && s.Value == plan);
            Assert.Equal(serverTime, File.GetLastWriteTime(plan));
        }

        [Fact]
        public void HostsCatchAllMapping_ReachesTheDiskSourceAsAMappingWithoutASource()
        {
            // The temporary disk provider as the host initializes it (DataSourceHost.CreateTemporaryDiskProvider):
            // its external mappings end with the catch-all, source "*", which puts every outside path under "Related data\";
            // a drive's provider mappings (ConfigurationManager.ComputeProviderMappings) end with the same catch-all.
            var disk = new DiskDataSourceBootstrap();
            Initialize(disk, new[] { new Views.ExternalMapping("*", @"Related data\") }, new[] { new Views.ExternalMapping("*", @"Related data\") });

            var mapping = Assert.Single(disk.Implementation.Configuration.WorkspaceExternalMappings);
            Assert.Null(mapping.Source);
            Assert.Equal(@"Related data\", mapping.Destination.Value);
            Assert.Null(Assert.Single(disk.Implementation.Configuration.DrivePathMappings).Source);
        }

        private sealed class WorkspaceBootstrap : WorkspaceDataSourceBootstrap
        {
        }
    }
}

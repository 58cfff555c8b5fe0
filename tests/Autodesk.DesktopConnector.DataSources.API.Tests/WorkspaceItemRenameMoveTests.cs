using System;
using System.IO;
using System.Linq;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources;
using Xunit;
using Views = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Tests
{
    /// <summary>
    /// A drive's workspace listed online: its folders and files can be renamed and moved.
    /// </summary>
    public sealed class WorkspaceItemRenameMoveTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "dscapi-rm-" + Guid.NewGuid().ToString("N"));
        private readonly string _icons = Path.Combine(Path.GetTempPath(), "dscapi-rm-icons-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_root, true);
            Directory.Delete(_icons, true);
        }

        [Fact]
        public void OnlineWorkspaceItems_CanBeRenamedAndMoved()
        {
            Directory.CreateDirectory(Path.Combine(_root, "Project", "Drawings"));
            File.WriteAllText(Path.Combine(_root, "Project", "plan.dwg"), "plan");
            var workspace = new WorkspaceBootstrap { Implementation = new BaseDiskDataSource() };
            var context = new Views.ExecutionContext(IntPtr.Zero, "test", Guid.NewGuid(), new Views.KeyValuePair[0]);
            workspace.Initialize(context, new Views.ProviderInitializationInformation(_root, _root, _icons, Guid.NewGuid(), "Workspace", new HostServices(new HostLogger()),
                null, null, null, null, new Views.ProxySettings(Views.ProxyType.None, null, 0), "en-US", Views.ConnectivityState.Online,
                DateTime.MinValue, Views.SingleSignOnEnvironment.Production));
            var project = new Views.Item(Path.Combine(_root, "Project"), "Project", "Project", DateTime.UtcNow, DateTime.UtcNow, true, true, false,
                new Views.IconFile(string.Empty, null), null, null);

            var children = workspace.GetChildren(context, project, false);

            Assert.Equal(2, children.Length);
            Assert.All(children, c => Assert.True(c.CanRename && c.CanMove, c.Name));
        }

        private sealed class WorkspaceBootstrap : WorkspaceDataSourceBootstrap
        {
        }
    }
}

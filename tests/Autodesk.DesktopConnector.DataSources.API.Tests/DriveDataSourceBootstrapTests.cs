using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Xunit;
using Views = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Tests
{
    /// <summary>
    /// The host's calls to a provider through the API's bootstrap: views in, the provider's own
    /// types out, and failures turned into exceptions the host can read.
    /// </summary>
    public sealed class DriveDataSourceBootstrapTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "dscapi-" + Guid.NewGuid().ToString("N"));
        private readonly FolderDataSource _provider;
        private readonly FolderBootstrap _bootstrap;
        private readonly HostLogger _hostLog = new HostLogger();

        public DriveDataSourceBootstrapTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "Project", "Drawings"));
            File.WriteAllText(Path.Combine(_root, "Project", "plan.dwg"), "plan");
            _provider = new FolderDataSource(_root);
            _bootstrap = new FolderBootstrap { Implementation = _provider };
            _bootstrap.Initialize(new Views.ExecutionContext(IntPtr.Zero, "init", Guid.NewGuid()),
                new Views.ProviderInitializationInformation(_root, _root, Path.GetTempPath(), Guid.NewGuid(), "Folder", new HostServices(_hostLog),
                    null, null, null, null, new Views.ProxySettings(Views.ProxyType.None, null, 0), "en-US", Views.ConnectivityState.Online,
                    DateTime.MinValue, Views.SingleSignOnEnvironment.Production));
        }

        public void Dispose() => Directory.Delete(_root, true);

        private static Views.Item Folder(string relativePath) =>
            new Views.Item(relativePath, Path.GetFileName(relativePath), relativePath, DateTime.UtcNow, DateTime.UtcNow, true, true, false,
                new Views.IconFile(string.Empty, null), null, null);

        [Fact]
        public void Host_ListsAFolderThroughTheProvider()
        {
            var workflow = Guid.NewGuid();
            var children = _bootstrap.GetChildren(new Views.ExecutionContext(IntPtr.Zero, "list", workflow,
                new[] { new Views.KeyValuePair("IncludeHidden", "true") }), Folder("Project"), false);

            Assert.Equal(new[] { "Drawings", "plan.dwg" }, children.Select(c => c.Name).ToArray());
            Assert.Equal(new[] { true, false }, children.Select(c => c.IsContainer).ToArray());
            Assert.Equal(@"Project\plan.dwg", (string)children[1].RelativePath);

            // The provider sees the host's context with the data source's request ID.
            Assert.Equal("list", _provider.LastContext.CommandId);
            Assert.True(_provider.LastContext.GetAdditionalInstructionsBooleanPropertyByName("IncludeHidden"));
            Assert.StartsWith("DT-C_DN-Folder_", _provider.LastContext.GetRequestId());
            Assert.Contains("WF-" + workflow.ToString("N"), _provider.LastContext.GetRequestId());

            var foldersOnly = _bootstrap.GetChildren(new Views.ExecutionContext(IntPtr.Zero, "list", workflow), Folder("Project"), true);
            Assert.Equal(new[] { "Drawings" }, foldersOnly.Select(c => c.Name).ToArray());
        }

        [Fact]
        public void ServiceFailure_ReachesTheHostAsAnExpectedError()
        {
            _provider.FailWith = HttpStatusCode.ServiceUnavailable;

            var error = Assert.Throws<Exception>(() =>
                _bootstrap.GetChildren(new Views.ExecutionContext(IntPtr.Zero, "list", Guid.NewGuid()), Folder("Project"), false));

            Assert.Equal(true, error.Data["ExpectedException.AllowAutoRetry"]);
            Assert.Equal("503", error.Data["ExpectedException.Code"]);
            Assert.Contains(_hostLog.Entries, e => e.Item1 == Views.LogType.Error && e.Item2.Contains("GetChildren"));
        }

        [Fact]
        public void ProgrammingError_ReachesTheHostWithItsFullText()
        {
            var error = Assert.Throws<Exception>(() =>
                _bootstrap.GetChildren(new Views.ExecutionContext(IntPtr.Zero, "list", Guid.NewGuid()), Folder("Missing"), false));

            Assert.IsNotType<DirectoryNotFoundException>(error);
            Assert.Contains(nameof(DirectoryNotFoundException), (string)error.Data["FullExceptionToString"]);
        }

        private sealed class FolderBootstrap : DriveDataSourceBootstrap
        {
        }
    }
}

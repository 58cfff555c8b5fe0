using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JALVIREX.Client.SDK.Tests;
using JALVIREX.Service.Contracts;
using OperationStatus = JALVIREX.Testing.TestPlugins.Core.OperationStatus;
using JALVIREX.Testing.FrameworkCache.Models;
using JALVIREX.Testing.FrameworkCache.ViewModels;
using JALVIREX.Testing.TestPlugins.Core;
using JALVIREX.Testing.TestPlugins.Core.Currency;
using JALVIREX.Testing.TestPlugins.References.ViewModels;
using Xunit;

namespace JALVIREX.Testing.TestHarness.Tests
{
    /// <summary>
    /// The harness's jobs through its view models, against the core started in direct mode (the
    /// WPF windows don't run here).
    /// </summary>
    public class HarnessJobsTests : IClassFixture<CoreHostFixture>
    {
        private readonly CoreHostFixture _host;

        public HarnessJobsTests(CoreHostFixture host) => _host = host;

        [Fact]
        public async Task FileReferencesOperation_OnAFile_ListsItsReferences()
        {
            File.WriteAllLines(Path.Combine(_host.Root, "part.stl"), new[] { "solid" });
            var job = Path.Combine(_host.Root, "job.omv");
            File.WriteAllLines(job, new[] { "HEADER", "CADFILENAME part.stl" });
            var viewModel = new FileReferencesViewModel(new PluginHost(), _host.Api);

            var result = await viewModel.SetFileAsync(job);

            Assert.Equal(ResultStatus.Successful, result.Status);
            var reference = Assert.Single(viewModel.FileReferences);
            Assert.Equal("CADFILENAME", reference.RefId);
            Assert.Equal(Path.Combine(_host.Root, "part.stl"), reference.FullPath);
        }

        [Fact]
        public void FrameworkCacheToggle_SwitchesTheHostsCache()
        {
            var wasEnabled = _host.Api.FrameworkApi.IsCacheEnabled();
            var cacheControlData = new CacheControlData();
            var viewModel = new CacheExplorerMainViewModel(_host.Api, cacheControlData);

            viewModel.ToggleCacheCommand.Execute(null);

            Assert.Equal(!wasEnabled, _host.Api.FrameworkApi.IsCacheEnabled());
            Assert.Equal(!wasEnabled, cacheControlData.IsCacheEnabled);
        }

        private sealed class PluginHost : IPluginHost
        {
            public Dictionary<string, string> GetProviderProperties() => new Dictionary<string, string>();

            public void UpdateProviderResultProperties(IDictionary<string, ProviderPropertyResult> items) { }

            public void NotifyOperationStatus(OperationStatusInfo statusInfo) { }

            public void NotifyOperationStatus(OperationStatus status) { }

            public void NotifyOperationStatus(OperationStatus status, string statusMessage) { }

            public void UpdateElapsedTime(OperTimingInfo timingInfo) { }
        }
    }
}

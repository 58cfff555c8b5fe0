using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JALVIREX.Service.Contracts;
using OperationStatus = JALVIREX.Testing.TestPlugins.Core.OperationStatus;
using JALVIREX.Testing.FrameworkCache.Models;
using JALVIREX.Testing.FrameworkCache.ViewModels;
using JALVIREX.Testing.TestHarness.Models;
using JALVIREX.Testing.TestHarness.ViewModels;
using JALVIREX.Testing.TestPlugins.Core;
using JALVIREX.Testing.TestPlugins.Core.Currency;
using JALVIREX.Testing.TestPlugins.Core.Data;
using JALVIREX.Testing.TestPlugins.FileProperties.ViewModels;
using JALVIREX.Testing.TestPlugins.References.ViewModels;
using Xunit;

namespace JALVIREX.Testing.TestHarness.Tests
{
    /// <summary>
    /// The harness's jobs through the view models its MainViewModel drives (the plugins' view models,
    /// its provider-properties view model and the cache view model), against the core started in
    /// direct mode. MainViewModel itself can't be created under Mono: its start-up hands its loading
    /// to WPF's Application.Current.Dispatcher (PresentationFramework, which Mono lacks, and
    /// Dispatcher.Invoke(Action), which Mono's WindowsBase lacks), and its plugins create WPF views.
    /// </summary>
    public class HarnessJobsTests : IClassFixture<HarnessHostFixture>
    {
        private const string SummaryInformation = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";

        private readonly HarnessHostFixture _host;

        public HarnessJobsTests(HarnessHostFixture host) => _host = host;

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
        public async Task FilePropertiesEdit_SavesTheEditedValueIntoTheFile()
        {
            var file = WriteDocx("edit.docx", "Bridge calculation");
            var host = new PluginHost();
            var viewModel = new FilePropertiesViewModel(host, _host.Api);
            var read = await viewModel.SetFileAsync(file);
            Assert.Equal(ResultStatus.Successful, read.Status);
            var title = Assert.Single(viewModel.FileProperties, p => p.PropSetId == SummaryInformation && p.PropId == "2");
            Assert.Equal("Bridge calculation", title.Value);

            title.Value = "Bridge calculation, rev B";
            Assert.Equal(StatusEnum.Edited, title.Status);
            Assert.True(viewModel.SaveAllEditedItemsCommand.CanExecute(null));
            viewModel.SaveAllEditedItemsCommand.Execute(null);

            Assert.Same(host.Saved.Task, await Task.WhenAny(host.Saved.Task, Task.Delay(TimeSpan.FromMinutes(2))));
            Assert.Equal(StatusEnum.Updated, title.Status);
            Assert.Contains(OperationStatus.Starting, host.Statuses);
            Assert.Contains(OperationStatus.Finished, host.Statuses);
            var reread = _host.Api.FilePropertyApi.GetFileProperties(file, new Dictionary<string, string>());
            Assert.Equal("Bridge calculation, rev B", reread.FileProperties.Single(p => p.PropSetId == SummaryInformation && p.PropId == "2").Value);
        }

        [Fact]
        public void ProviderPropertiesEdit_SavesTheChangedValueToTheConfiguration()
        {
            var properties = new ObservableCollection<ProviderPropertyModel>(
                _host.Api.ConfigurationApi.GetProviderProperties(ProviderPropertyOptions.None).ToProviderPropertyModels());
            var viewModel = new FileOperationPropertiesViewModel(properties, new ObservableCollection<ProviderPropertyResult>(), () => _host.Api);
            var root = properties.Single(p => p.Name == "Operation.UpdateReferencesRoot");
            var untouched = properties.Single(p => p.Name == "Operation.PrepareFilesForRead");
            untouched.Value = "False";

            // what the edit dialog leaves behind when it closes with OK
            root.Value = _host.Root;
            root.Changed = true;
            viewModel.SaveFileOperationProviderProperties.Execute(null);

            var saved = _host.Api.ConfigurationApi.GetProviderProperties(ProviderPropertyOptions.None);
            Assert.Equal(_host.Root, saved.Single(p => p.Name == "Operation.UpdateReferencesRoot").Value);
            Assert.Equal("True", saved.Single(p => p.Name == "Operation.PrepareFilesForRead").Value);
            Assert.False(root.Changed);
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

        /// <summary>A minimal word document with a title in its core properties.</summary>
        private string WriteDocx(string name, string title)
        {
            var path = Path.Combine(_host.Root, name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                void Add(string entry, string xml)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(entry).Open(), new UTF8Encoding(false)))
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
                }
                Add("[Content_Types].xml",
                    "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/>" +
                    "<Override PartName=\"/docProps/core.xml\" ContentType=\"application/vnd.openxmlformats-package.core-properties+xml\"/>" +
                    "</Types>");
                Add("_rels/.rels",
                    "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/>" +
                    "<Relationship Id=\"rId2\" Type=\"http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties\" Target=\"docProps/core.xml\"/>" +
                    "</Relationships>");
                Add("word/document.xml",
                    "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>Hello</w:t></w:r></w:p></w:body></w:document>");
                Add("docProps/core.xml",
                    "<cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" +
                    "<dc:title>" + title + "</dc:title><dc:creator>Ada Lovelace</dc:creator></cp:coreProperties>");
            }
            return path;
        }

        /// <summary>The harness's side of a plugin: records what the plugin reports.</summary>
        private sealed class PluginHost : IPluginHost
        {
            public TaskCompletionSource<bool> Saved { get; } = new TaskCompletionSource<bool>();

            public List<OperationStatus> Statuses { get; } = new List<OperationStatus>();

            public Dictionary<string, string> GetProviderProperties() => new Dictionary<string, string>();

            public void UpdateProviderResultProperties(IDictionary<string, ProviderPropertyResult> items) { }

            public void NotifyOperationStatus(OperationStatusInfo statusInfo) => Statuses.Add(statusInfo.Status);

            public void NotifyOperationStatus(OperationStatus status) => Statuses.Add(status);

            public void NotifyOperationStatus(OperationStatus status, string statusMessage) => Statuses.Add(status);

            // a save reports its timings last
            public void UpdateElapsedTime(OperTimingInfo timingInfo) => Saved.TrySetResult(true);
        }
    }
}

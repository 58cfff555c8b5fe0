using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.Core;
using JALVIREX.Core.Common;
using JALVIREX.Service.Contracts;
using Xunit;

namespace JALVIREX.Client.SDK.Tests
{
    /// <summary>The core as a client starts it, with the OMV and VRED add-in processes next to it.</summary>
    public class CoreHostTests : IClassFixture<CoreHostFixture>
    {
        private readonly CoreHostFixture _host;

        public CoreHostTests(CoreHostFixture host) => _host = host;

        private static FileOperationManager Core => FileOperationManager.Instance;

        private string Write(string name, params string[] lines)
        {
            var path = Path.Combine(_host.Root, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ProviderConfigurations_ListTheBuiltProvidersWithExtensionsAndPriority()
        {
            var providers = Core.Configuration.GetAllProviders().Result
                .Select(p => $"{p.DisplayName}|{string.Join(",", p.References.SupportedExtensions.Value)}|{p.References.Priority.Value}")
                .OrderBy(s => s);

            Assert.Equal(new[] { "Autodesk VRED\u00ae plugin for JALVIREX|.vpb|1", "OMVProvider|.omv|1" }, providers);
        }

        [Fact]
        public void GetReferences_IsAnsweredByTheAddInProcessOfTheExtension()
        {
            Write("part.stl", "solid");
            var job = Write("job.omv", "HEADER", "CADFILENAME part.stl");

            var result = Core.References.GetReferences(job, new Dictionary<string, string>());

            Assert.True(result.Success);
            Assert.Equal("OMVProvider", Assert.Single(result.FileReferenceProviderResults).Name);
            var reference = Assert.Single(result.FileReferences);
            Assert.Equal("CADFILENAME", reference.RefId);
            Assert.Equal(Path.Combine(_host.Root, "part.stl"), reference.FullPath);
        }

        [Fact]
        public void UnknownExtension_NoProviderTakesTheFile()
        {
            var file = Write("notes.unknown", "x");

            var references = Core.References.GetReferences(file, new Dictionary<string, string>());
            var properties = Core.FileProperties.GetFileProperties(file, new Dictionary<string, string>());

            Assert.True(references.Success);
            Assert.Empty(references.FileReferenceProviderResults);
            Assert.False(properties.Success);
            Assert.IsType<NoAvailableProviderException>(properties.Exception);
        }

        [Fact]
        public void MissingFile_GivesFileNotFoundNamingTheFile()
        {
            var missing = Path.Combine(_host.Root, "missing.omv");

            var result = Core.References.GetReferences(missing, new Dictionary<string, string>());

            Assert.False(result.Success);
            var exception = Assert.IsType<FileNotFoundException>(result.Exception);
            Assert.Equal(missing, exception.FileName);
            Assert.Equal($"File '{missing}' does not exist.", exception.Message);
        }

        [Fact]
        public void JalvirexApi_GivesProvidersAndReferencesAsServiceContracts()
        {
            Write("part.stl", "solid");
            var job = Write("job.omv", "HEADER", "CADFILENAME part.stl");
            IJalvirexApi api = _host.Api;

            var providers = api.ConfigurationApi.GetAllProviders().Select(p => p.DisplayName).OrderBy(n => n);
            var result = api.FileReferenceApi.GetReferences(job, new Dictionary<string, string>(), new OperationCancellationToken { Id = "job" });
            var unknown = api.FilePropertyApi.GetFileProperties(Write("api.unknown", "x"), new Dictionary<string, string>());

            Assert.Equal(new[] { "Autodesk VRED\u00ae plugin for JALVIREX", "OMVProvider" }, providers);
            Assert.Equal(StatusCode.Ok, result.Status.Code);
            var map = Assert.Single(result.GetFileReferencesMap);
            Assert.Equal(job, map.FileName);
            Assert.Equal(Path.Combine(_host.Root, "part.stl"), Assert.Single(map.ReferenceResult.FileReferences).FullPath);
            Assert.False(unknown.Success);
            Assert.Contains(nameof(NoAvailableProviderException), unknown.Exception);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Extensions.Conversion;
using Autodesk.Forge.Model.Derivative.Client.Bubble;
using Autodesk.Forge.Model.Derivative.Client.Entities;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using CloudServices;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.Forge.Model.Derivative.Client.Tests
{
    /// <summary>
    /// The model derivative client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class ModelDerivativeClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly ModelDerivativeClient _client;

        public ModelDerivativeClientTests()
        {
            _client = new ModelDerivativeClient(NullLogger<ModelDerivativeClient>.Instance, new FluentRestClientFactory().Create(new RestClientPipelineBuilder(),
                new RestClientOptions { Host = new UriFragment { Scheme = "http", Host = _server.BaseAddress.Authority, Path = "md" } }));
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task ThumbnailWithoutDesignIsRefusedBeforeAnyCall()
        {
            await Assert.ThrowsAsync<ArgumentNullException>(() => _client.GetThumbnail(null!));
            await Assert.ThrowsAsync<ArgumentNullException>(() => _client.GetThumbnail(new GetThumbnailRequest()));
            Assert.Empty(_server.Log);
        }

        [Fact]
        public async Task ManifestOfARegisteredDesignHoldsItsSvfResourceWhoseContentIsFetched()
        {
            using (var http = new HttpClient())
            {
                var registration = "{\"body\":{\"design\":\"urn:design:1?version=2\",\"registerType\":{\"export\":{\"svf\":{}}}}}";
                (await http.PostAsync(new Uri(_server.BaseAddress, "derivatives/RegisterDesign"), new StringContent(registration, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            }

            var design = Urn.FromString("urn:design:1?version=2");
            var formats = (await _client.GetFormats()).Body;
            var manifest = (await _client.GetManifest(new GetManifestRequest { Urn = design })).Body;
            var resource = Assert.IsType<ResourceManifestItem>(manifest.GetAllChildrenByType(ManifestItemType.RESOURCE).Single());
            var content = await _client.GetDerivative(new GetDerivativeRequest { Urn = design, DerivativeUrn = resource.ResourceURN });

            Assert.Contains("dwg", formats.Formats["svf"]);
            Assert.Equal(design, manifest.Urn);
            Assert.Equal(Status.SUCCESS, manifest.Status);
            Assert.EndsWith("/output/svf", resource.ResourceURN.ToString());
            Assert.Equal("svf derivative of urn:design:1?version=2", new StreamReader(content.Body).ReadToEnd());
        }

        [Fact]
        public async Task DownloadWaitsForTheTranslationBeforeLookingForItsResources()
        {
            var design = Urn.FromString("urn:design:1?version=2");
            var resource = $"urn:adsk.viewing:fs.file:{design.ToString().SafeUrlEncode_RFC6920()}/output/model.svf";
            var manifests = new Queue<string>(new[]
            {
                "{\"type\":\"manifest\",\"status\":\"inprogress\",\"progress\":\"10% complete\",\"derivatives\":[{\"outputType\":\"svf\",\"status\":\"inprogress\",\"progress\":\"10% complete\",\"children\":[]}]}",
                "{\"type\":\"manifest\",\"status\":\"success\",\"progress\":\"complete\",\"derivatives\":[{\"outputType\":\"svf\",\"status\":\"success\",\"progress\":\"complete\",\"children\":[" +
                    "{\"guid\":\"r1\",\"type\":\"resource\",\"role\":\"graphics\",\"urn\":\"" + resource + "\",\"mime\":\"application/autodesk-svf\"}]}]}",
            });
            var client = new ManifestClient(manifests);
            var files = new MemoryFiles();

            var result = await new ManifestDownloader(client, new ResumableStreamCopier(), files)
                .Download(design, new ManifestFilter { OutputType = OutputType.SVF, Role = ManifestRoles.GRAPHICS }, "out");

            Assert.Equal(Result.Success, result);
            Assert.Equal("svf", Encoding.UTF8.GetString(Assert.Single(files.Written.Values).ToArray()));
        }

        /// <summary>Answers each manifest call with the next of the given manifests, and every derivative with "svf".</summary>
        private sealed class ManifestClient : IModelDerivativeClient, IModelDerivativeClientSelector
        {
            private readonly Queue<string> _manifests;

            public ManifestClient(Queue<string> manifests) => _manifests = manifests;

            public IModelDerivativeClient GetClient(Urn urn) => this;

            public Task<JsonResponse<Manifest>> GetManifest(GetManifestRequest request, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default) =>
                Task.FromResult(new JsonResponse<Manifest> { Body = Manifest.FromJson(JObject.Parse(_manifests.Count > 1 ? _manifests.Dequeue() : _manifests.Peek())) });

            public Task<StreamResponse> GetDerivative(GetDerivativeRequest request, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default) =>
                Task.FromResult(new StreamResponse { Body = new MemoryStream(Encoding.UTF8.GetBytes("svf")) });

            public Task<JsonResponse<GetFormatsResponse>> GetFormats(IDictionary<string, object> properties = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();

            public Task<StreamResponse> GetThumbnail(GetThumbnailRequest request, IDictionary<string, object> properties = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();

            public void Dispose()
            {
            }
        }

        private sealed class MemoryFiles : IFileOps
        {
            public Dictionary<string, MemoryStream> Written { get; } = new Dictionary<string, MemoryStream>();

            public string GeneratePath(string directory, Urn urn) => GeneratePath(directory, urn.ToString());

            public string GeneratePath(string directory, string fullname) => Path.Combine(directory, fullname.Substring(fullname.LastIndexOf(':') + 1));

            public Stream CreateFile(string path) => Written[path] = new MemoryStream();
        }

        [Fact]
        public async Task ThumbnailOfAnUnknownDesignThrows()
        {
            var ex = await Assert.ThrowsAsync<ModelDerivativeException>(() => _client.GetThumbnail(new GetThumbnailRequest { Urn = Urn.FromString("urn:design:none") }));
            Assert.Equal(404, ex.ErrorCode);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Forge.Model.Derivative.Client.Bubble;
using Autodesk.Forge.Model.Derivative.Client.Entities;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using CloudServices;
using Microsoft.Extensions.Logging.Abstractions;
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
        public async Task ThumbnailOfAnUnknownDesignThrows()
        {
            var ex = await Assert.ThrowsAsync<ModelDerivativeException>(() => _client.GetThumbnail(new GetThumbnailRequest { Urn = Urn.FromString("urn:design:none") }));
            Assert.Equal(404, ex.ErrorCode);
        }
    }
}

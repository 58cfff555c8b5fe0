using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using CloudServices;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.Derivatives.Client.Tests
{
    /// <summary>
    /// The derivatives client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class DerivativesClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly DerivativesClient _client;

        public DerivativesClientTests()
        {
            _client = new DerivativesClient(new HttpClient { BaseAddress = new Uri(_server.BaseAddress, "derivatives/") }, new DerivativesThreeLeggedOptions());
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task MissingRequestIsRefusedAndFailureStatusThrows()
        {
            await Assert.ThrowsAsync<ArgumentNullException>(() => _client.GetManifest(null!));
            Assert.Empty(_server.Log);
            var ex = await Assert.ThrowsAsync<DerivativesClientException>(() => _client.RegisterDesign(new RegisterDesignRequest()));
            Assert.Equal(HttpStatusCode.BadRequest, ex.StatusCode);
        }

        [Fact]
        public async Task ManifestOfARegisteredDesignHoldsItsExportAsAResource()
        {
            var registered = await _client.RegisterDesign(new RegisterDesignRequest
            {
                Body = new RegisterDesignBody { Design = "urn:design:1", RegisterType = new RegisterType { Export = new JObject { ["svf"] = new JObject() } } },
            });

            var manifest = (await _client.GetManifest(new GetManifestRequest { Urn = "urn:design:1" })).Body;

            Assert.Equal("created", registered.Body!.Result);
            var node = manifest.Children.Single();
            Assert.IsNotType<DesignTreeResourceNode>(node);
            var leaf = Assert.IsType<DesignTreeResourceNode>(node.Children.Single());
            Assert.Equal("svf", leaf.Role);
            Assert.StartsWith("urn:design:1", leaf.Urn);
        }

        [Fact]
        public async Task DesignRegisteredWithoutATypeGetsTheDefaultExport()
        {
            var registered = await _client.RegisterDesign(new RegisterDesignRequest { Body = new RegisterDesignBody { Design = "urn:design:2" } });

            var manifest = (await _client.GetManifest(new GetManifestRequest { Urn = "urn:design:2" })).Body;

            Assert.Equal("created", registered.Body!.Result);
            Assert.Equal("svf", manifest.Children.Single().Role);
        }

        [Fact]
        public async Task MissingThumbnailGivesNoContent()
        {
            var thumbnail = await _client.GetThumbnail(new GetThumbnailRequest { Urn = "urn:design:none" });
            Assert.Null(thumbnail.Body);
        }
    }
}

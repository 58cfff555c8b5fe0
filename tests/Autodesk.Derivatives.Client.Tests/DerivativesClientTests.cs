using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using Xunit;

namespace Autodesk.Derivatives.Client.Tests
{
    public class DerivativesClientTests
    {
        private sealed class FixedAnswer : HttpMessageHandler
        {
            private readonly HttpStatusCode _status;
            private readonly string _body;
            public int Calls;

            public FixedAnswer(HttpStatusCode status, string body)
            {
                _status = status;
                _body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Calls++;
                return Task.FromResult(new HttpResponseMessage(_status) { Content = new StringContent(_body) });
            }
        }

        private static DerivativesClient Client(FixedAnswer answer) =>
            new DerivativesClient(new HttpClient(answer) { BaseAddress = new Uri("http://127.0.0.1:1/derivatives/") }, new DerivativesThreeLeggedOptions());

        [Fact]
        public async Task MissingRequestIsRefusedAndFailureStatusThrows()
        {
            var answer = new FixedAnswer(HttpStatusCode.Forbidden, "{\"reason\":\"no access\"}");
            await Assert.ThrowsAsync<ArgumentNullException>(() => Client(answer).GetManifest(null!));
            Assert.Equal(0, answer.Calls);
            var ex = await Assert.ThrowsAsync<DerivativesClientException>(() => Client(answer).RegisterDesign(new RegisterDesignRequest()));
            Assert.Equal(HttpStatusCode.Forbidden, ex.StatusCode);
        }

        [Fact]
        public async Task MissingThumbnailGivesNoContent()
        {
            var thumbnail = await Client(new FixedAnswer(HttpStatusCode.NotFound, "")).GetThumbnail(new GetThumbnailRequest { Urn = "urn:d:1" });
            Assert.Null(thumbnail.Body);
        }

        [Fact]
        public async Task ManifestNodesWithUrnAreResources()
        {
            var manifest = "{\"status\":\"success\",\"children\":[{\"role\":\"graphics\",\"children\":[{\"role\":\"graphics\",\"urn\":\"urn:r:1\",\"status\":\"success\"}]}]}";
            var response = await Client(new FixedAnswer(HttpStatusCode.OK, manifest)).GetManifest(new GetManifestRequest { Urn = "urn:d:1" });
            var leaf = Assert.IsType<DesignTreeResourceNode>(response.Body.Children.Single().Children.Single());
            Assert.Equal("urn:r:1", leaf.Urn);
            Assert.IsNotType<DesignTreeResourceNode>(response.Body.Children.Single());
        }
    }
}

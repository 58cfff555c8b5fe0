using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Forge.Dm.Client;
using Autodesk.Forge.Dm.Client.Entities.Bim360;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using Xunit;

namespace Autodesk.Forge.Dm.Client.Tests
{
    public class ForgeDmClientTests
    {
        /// <summary>Answers every request with one fixed status and body, counting the calls.</summary>
        private sealed class FixedAnswer : HttpMessageHandler
        {
            private readonly HttpStatusCode _status;
            private readonly string _body;
            public int Calls;
            public HttpRequestMessage? Last;

            public FixedAnswer(HttpStatusCode status, string body)
            {
                _status = status;
                _body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Calls++;
                Last = request;
                return Task.FromResult(new HttpResponseMessage(_status) { Content = new StringContent(_body, Encoding.UTF8, "application/vnd.api+json") });
            }
        }

        private static ForgeDmClient Client(FixedAnswer answer, ForgeDmThreeLeggedOptions? options = null) =>
            new ForgeDmClient(new HttpClient(answer) { BaseAddress = new Uri("http://127.0.0.1:1/dm/") }, options ?? new ForgeDmThreeLeggedOptions());

        [Fact]
        public void UrnMustStartWithUrn()
        {
            Assert.Throws<ArgumentException>(() => ForgeDmUrn.FromString("b.project"));
            Assert.Throws<ArgumentException>(() => ForgeDmUrn.FromString(""));
            Assert.Equal(ForgeDmUrn.FromString("urn:a:B"), ForgeDmUrn.FromString("URN:A:b"));
        }

        [Fact]
        public async Task MissingRequestIsRefusedBeforeAnyCall()
        {
            var answer = new FixedAnswer(HttpStatusCode.OK, "{}");
            await Assert.ThrowsAsync<ArgumentNullException>(() => Client(answer).GetItem(null!));
            Assert.Equal(0, answer.Calls);
        }

        [Fact]
        public async Task FailureStatusThrowsWithTheErrorDocumentAndUnauthorizedInvalidatesToken()
        {
            var answer = new FixedAnswer(HttpStatusCode.Unauthorized, "{\"errors\":[{\"code\":\"AUTH-001\",\"title\":\"expired\"}]}");
            bool invalidated = false;
            var options = new ForgeDmThreeLeggedOptions { Retries = 3, DesktopTokenInvalidate = () => invalidated = true };
            var ex = await Assert.ThrowsAsync<ForgeDmClientException>(() => Client(answer, options).GetFolder(new GetFolderRequest { Project = "b.1", FolderUrn = ForgeDmUrn.FromString("urn:f:1") }));
            Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
            Assert.Equal("AUTH-001", ex.Document!.Errors[0].ErrorCode);
            Assert.True(invalidated);
            Assert.Equal(1, answer.Calls);
        }

        [Fact]
        public async Task ServerErrorIsRetriedThenThrown()
        {
            var answer = new FixedAnswer(HttpStatusCode.ServiceUnavailable, "");
            await Assert.ThrowsAsync<ForgeDmClientException>(() => Client(answer, new ForgeDmThreeLeggedOptions { Retries = 2 }).GetHubs(new GetHubsRequest()));
            Assert.Equal(3, answer.Calls);
        }

        [Fact]
        public async Task ItemIsReadFromTheDocumentWithItsBim360TipVersion()
        {
            var body = "{\"data\":{\"type\":\"items\",\"id\":\"urn:item:1\",\"attributes\":{\"parentFolderUrn\":\"urn:folder:1\",\"reserved\":true,\"reservedUserId\":\"u1\"," +
                       "\"tipVersion\":{\"type\":\"versions\",\"id\":\"urn:version:1\",\"extensionType\":\"versions:autodesk.bim360:File\",\"name\":\"a.dwg\",\"versionNumber\":3,\"storageSize\":12,\"conformingStatus\":\"CONFORMING\"}}}}";
            var answer = new FixedAnswer(HttpStatusCode.OK, body);
            var response = await Client(answer).GetItem(new GetItemRequest { Project = "b.1", ItemUrn = ForgeDmUrn.FromString("urn:item:1"), RequestId = "r-1" });

            Assert.Equal("http://127.0.0.1:1/dm/GetItem", answer.Last!.RequestUri!.ToString());
            Assert.Equal("r-1", string.Join("", answer.Last.Headers.GetValues("x-request-id")));
            Assert.Equal(ForgeDmUrn.FromString("urn:folder:1"), response.Item.ParentFolderUrn);
            Assert.True(response.Item.Reserved);
            var tip = Assert.IsType<Bim360FileVersion>(response.Item.TipVersion);
            Assert.Equal(3, tip.VersionNumber);
            Assert.Equal("CONFORMING", tip.ConformingStatus);
        }
    }
}

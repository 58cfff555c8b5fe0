using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.WipDm.Client;
using Autodesk.WipDm.Client.Entities;
using Xunit;

namespace Autodesk.WipDm.Client.Tests
{
    public class WipDmClientTests
    {
        /// <summary>Answers the requests in turn with the given statuses and bodies, keeping what was sent.</summary>
        private sealed class Answers : HttpMessageHandler
        {
            private readonly Queue<(HttpStatusCode, string)> _answers;
            public readonly List<string> Sent = new List<string>();

            public Answers(params (HttpStatusCode, string)[] answers) => _answers = new Queue<(HttpStatusCode, string)>(answers);

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Sent.Add(await request.Content.ReadAsStringAsync());
                var (status, body) = _answers.Dequeue();
                return new HttpResponseMessage(status) { Content = new StringContent(body) };
            }
        }

        private static WipDmClient Client(Answers answers) =>
            new WipDmClient(new HttpClient(answers) { BaseAddress = new Uri("http://127.0.0.1:1/wip/") }, new WipDmThreeLeggedOptions());

        [Fact]
        public async Task MissingRequestIsRefusedAndFailureStatusThrows()
        {
            var answers = new Answers((HttpStatusCode.NotFound, "{\"message\":\"no such folder\"}"));
            await Assert.ThrowsAsync<ArgumentNullException>(() => Client(answers).GetFolder(null!));
            Assert.Empty(answers.Sent);
            var ex = await Assert.ThrowsAsync<WipDmClientException>(() => Client(answers).GetFolder(new GetFolderRequest { Urn = Urn.FromString("urn:f:1") }));
            Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
            Assert.Contains("no such folder", ex.ResponseBody);
        }

        [Fact]
        public async Task PagedContentsAreJoinedAcrossPages()
        {
            var answers = new Answers(
                (HttpStatusCode.OK, "{\"folders\":[{\"urn\":\"urn:f:a\",\"name\":\"a\"}],\"versionedFiles\":[],\"nextPageToken\":\"p2\"}"),
                (HttpStatusCode.OK, "{\"folders\":[{\"urn\":\"urn:f:b\",\"name\":\"b\"}],\"versionedFiles\":[]}"));
            IWipDmPagingClient client = Client(answers);

            var contents = await client.GetFolderContents(new GetFolderContentsRequest { Urn = Urn.FromString("urn:f:root") });

            Assert.Equal(new[] { "a", "b" }, new[] { contents.Folders[0].Name, contents.Folders[1].Name });
            Assert.Contains("\"pageToken\":\"p2\"", answers.Sent[1]);
            Assert.Contains("\"urn\":\"urn:f:root\"", answers.Sent[0]);
        }
    }
}

using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Storage.Client;
using Autodesk.Storage.Client.Entities;
using Xunit;

namespace Autodesk.Storage.Client.Tests
{
    public class StorageClientTests
    {
        private sealed class FixedAnswer : HttpMessageHandler
        {
            public int Calls;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Calls++;
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("{\"reason\":\"Object not found\"}") });
            }
        }

        private static StorageClient Client(FixedAnswer answer) =>
            new StorageClient(new HttpClient(answer) { BaseAddress = new Uri("http://127.0.0.1:1/oss/") }, new StorageThreeLeggedOptions());

        [Fact]
        public async Task RequestWithoutKeysIsRefusedBeforeAnyCall()
        {
            var answer = new FixedAnswer();
            await Assert.ThrowsAsync<ArgumentException>(() => Client(answer).GetObjectDetailsAsync(new GetObjectDetailsRequest { BucketKey = "b" }));
            Assert.Equal(0, answer.Calls);
        }

        [Fact]
        public async Task MissingObjectThrowsWithStatusAndBody()
        {
            var ex = await Assert.ThrowsAsync<StorageClientException>(() => Client(new FixedAnswer()).GetObjectDetailsAsync(new GetObjectDetailsRequest { BucketKey = "b", ObjectKey = "k" }));
            Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
            Assert.Contains("Object not found", ex.ResponseBody);
        }
    }
}

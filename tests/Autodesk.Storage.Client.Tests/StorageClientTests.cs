using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Storage.Client;
using Autodesk.Storage.Client.Entities;
using CloudServices;
using Xunit;

namespace Autodesk.Storage.Client.Tests
{
    /// <summary>
    /// The storage client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class StorageClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly StorageClient _client;

        public StorageClientTests()
        {
            _client = new StorageClient(new HttpClient { BaseAddress = new Uri(_server.BaseAddress, "oss/v2/") }, new StorageThreeLeggedOptions());
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task RequestWithoutKeysIsRefusedBeforeAnyCall()
        {
            await Assert.ThrowsAsync<ArgumentException>(() => _client.GetObjectDetailsAsync(new GetObjectDetailsRequest { BucketKey = "b" }));
            Assert.Empty(_server.Log);
        }

        [Fact]
        public async Task DetailsOfAStoredObjectGiveItsSize()
        {
            using (var http = new HttpClient())
            {
                (await http.PutAsync(new Uri(_server.BaseAddress, "oss/v2/buckets/wip.dm.prod/objects/plan.dwg"), new ByteArrayContent(new byte[] { 1, 2, 3, 4 }))).EnsureSuccessStatusCode();
            }

            var details = (await _client.GetObjectDetailsAsync(new GetObjectDetailsRequest { BucketKey = "wip.dm.prod", ObjectKey = "plan.dwg" })).Body;

            Assert.Equal(4, details.Size);
            Assert.Equal("plan.dwg", details.ObjectKey);
        }

        [Fact]
        public async Task MissingObjectThrowsWithStatusAndBody()
        {
            var ex = await Assert.ThrowsAsync<StorageClientException>(() => _client.GetObjectDetailsAsync(new GetObjectDetailsRequest { BucketKey = "wip.dm.prod", ObjectKey = "none.dwg" }));
            Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
            Assert.Contains("Object not found", ex.ResponseBody);
        }
    }
}

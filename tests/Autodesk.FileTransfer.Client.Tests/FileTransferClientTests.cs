using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.FileTransfer.Client;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.S3Service;
using CloudServices;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Autodesk.FileTransfer.Client.Tests
{
    /// <summary>
    /// The file transfer client against the https stand-in on 127.0.0.1:443 (its addresses are https on the default port).
    /// </summary>
    [Collection("https stand-in")]
    public sealed class FileTransferClientTests : IDisposable
    {
        private readonly CloudServer _server = new CloudServer(443, https: true);
        private readonly string _file = Path.GetTempFileName();

        public FileTransferClientTests()
        {
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
            File.Delete(_file);
        }

        private IFileTransferClient CreateClient()
        {
            var configuration = new ClientConfiguration(_ => Task.FromResult("user-token"), () => { }, "127.0.0.1", "oss/v2", signedUrlExpiryBufferSeconds: 0);
            return new ServiceCollection().AddFileTransferClient(configuration).BuildServiceProvider().GetRequiredService<IFileTransferClient>();
        }

        [Fact]
        public async Task UploadsInPartsAndDownloadsBack()
        {
            var content = new byte[ClientConfiguration.DefaultChunkSize + 12345];
            new Random(7).NextBytes(content);
            File.WriteAllBytes(_file, content);
            var client = CreateClient();

            await client.UploadFileAsync("bucket", "models/model.rvt", _file, "test");
            using var downloaded = new MemoryStream();
            var result = await client.DownloadFileAsync("bucket", "models/model.rvt", downloaded, "test");
            var details = await client.GetObjectDetailsAsync("bucket", "models/model.rvt", "test");

            Assert.Equal(content, downloaded.ToArray());
            Assert.Equal(content.Length, details.FileSize);
            Assert.Equal(details.Hash, result.Hash, StringComparer.OrdinalIgnoreCase);
            Assert.Equal(2, _server.Log.Count(l => l.StartsWith("PUT /s3/uploads/", StringComparison.Ordinal)));
        }

        [Fact]
        public async Task ExpiredUploadUrlsAreFetchedAgainOnceThenTheUploadFails()
        {
            File.WriteAllBytes(_file, new byte[1000]);
            _server.SignedUrlLifetime = TimeSpan.Zero;

            var ex = await Assert.ThrowsAsync<S3ServiceApiException>(() => CreateClient().UploadFileAsync("bucket", "late.bin", _file, "test"));

            Assert.Equal(403, (int)ex.Response.StatusCode);
            Assert.True(_server.Log.Count(l => l.StartsWith("GET /oss/v2/buckets/bucket/objects/late.bin/signeds3upload", StringComparison.Ordinal)) >= 2);
            Assert.Equal(2, _server.Log.Count(l => l.StartsWith("PUT /s3/uploads/", StringComparison.Ordinal)));
        }

        [Fact]
        public async Task DownloadThatStorageKeepsRefusingIsStartedAgainOnceThenFails()
        {
            File.WriteAllBytes(_file, new byte[1000]);
            var client = CreateClient();
            await client.UploadFileAsync("bucket", "revoked.bin", _file, "test");
            _server.InjectFault("/s3/blobs/", HttpStatusCode.Forbidden, int.MaxValue);
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));

            await Assert.ThrowsAsync<FileTransferClientException>(() => client.DownloadFileAsync("bucket", "revoked.bin", new MemoryStream(), "test", timeout.Token));

            Assert.Equal(2, _server.Log.Count(l => l.StartsWith("GET /s3/blobs/", StringComparison.Ordinal)));
        }
    }
}

using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;
using Autodesk.HttpClient.L2FS.Requests;
using CloudServices;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Autodesk.HttpClient.L2FS.Tests
{
    /// <summary>
    /// The L2FS client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class L2FSClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly L2FSContext _context = new L2FSContext("collection-1", "filesystem-1");
        private readonly L2FSClient _client;
        private readonly CancellationToken _ct = CancellationToken.None;

        public L2FSClientTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.AddSingleton<IRequestIdFallbackProvider, RequestIds>();
            services.Configure<L2FSThreeLeggedServiceConfiguration>(o =>
            {
                o.BasePath = new Uri(_server.BaseAddress, "l2fs/");
                o.DesktopAuthenticator = new Authenticator();
            });
            services.AddL2FSThreeLegged(_ => "refreshed-token");
            _client = services.BuildServiceProvider().GetRequiredService<L2FSClient>();
        }

        public void Dispose() => _server.Dispose();

        private async Task<string> RootAsync() => (await _client.RetrieveFileSystemAsync(new RetrieveFileSystemRequest(_context), _ct)).RootFolderId;

        private async Task<string> CreateFolderAsync(string parentId, string name)
            => (await _client.CreateFolderAsync(new CreateFolderRequest(_context, parentId, name), _ct)).CreatedFolder.Id;

        [Fact]
        public async Task CreatesAFolder()
        {
            var root = await RootAsync();

            var folder = (await _client.CreateFolderAsync(new CreateFolderRequest(_context, root, "Drawings"), _ct)).CreatedFolder;

            Assert.Equal("Drawings", folder.Name);
            Assert.Equal(root, folder.ParentFolderId);
        }

        [Fact]
        public async Task ChangeFeedAfterAChangeHoldsOnlyTheChange()
        {
            var root = await RootAsync();
            await CreateFolderAsync(root, "Old");
            var token = (await _client.SyncFileSystemAsync(new SyncFileSystemRequest(_context), _ct)).NextSyncToken;

            var added = await CreateFolderAsync(root, "New");
            var changes = await _client.SyncFileSystemAsync(new SyncFileSystemRequest(_context, token), _ct);

            Assert.Equal(new[] { added }, changes.AddedItems.Select(i => i.Id));
            Assert.Empty(changes.DeletedItems);
        }

        [Fact]
        public async Task UploadsInPartsAndDownloadsBack()
        {
            var root = await RootAsync();
            byte[] first = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray(), second = new byte[] { 1, 2, 3 };
            var start = await _client.StartUploadFileAsync(new StartNewUploadFileToURLsRequest(_context, "plan.dwg", 2, 1), _ct);
            using var http = new System.Net.Http.HttpClient();
            var urls = start.Urls.ToArray();
            (await http.PutAsync(urls[0], new ByteArrayContent(first))).EnsureSuccessStatusCode();
            (await http.PutAsync(urls[1], new ByteArrayContent(second))).EnsureSuccessStatusCode();

            var file = (await _client.CompleteUploadFileAsync(new CompleteUploadFileToURLsRequest(_context, start.UploadId, null, "plan.dwg", root, first.Length + second.Length, "application/vnd.autodesk.autocad.dwg", "dwg", new Relationship[0]), _ct)).UploadedFile;
            var url = (await _client.GetDownloadUrlAsync(new GetDownloadUrlRequest(_context, file.Id, file.Components.Version.Id), _ct)).DownloadUrl;
            var items = (await _client.RetrieveItemsByIdAsync(new RetrieveItemsByIdRequest(_context, new[] { file.Id, root }), _ct)).Items.ToList();

            Assert.Equal(first.Concat(second).ToArray(), await http.GetByteArrayAsync(url));
            Assert.Equal(first.Length + second.Length, file.Size);
            Assert.Equal("plan.dwg", Assert.IsType<Responses.Entities.FileSyncItem>(items[0]).Name);
            Assert.Equal(root, Assert.IsType<Responses.Entities.FolderSyncItem>(items[1]).Id);
        }

        [Fact]
        public async Task MovesAndDeletesAFolder()
        {
            var root = await RootAsync();
            var moving = await CreateFolderAsync(root, "Moving");
            var target = await CreateFolderAsync(root, "Target");

            var moved = await _client.MoveFolderAsync(new MoveFolderRequest(_context, "Moving", moving, target), _ct);
            await _client.DeleteFolderAsync(new DeleteFolderRequest(_context, target), _ct);
            var left = await _client.RetrieveItemsByIdAsync(new RetrieveItemsByIdRequest(_context, new[] { moving, target }), _ct);

            Assert.Equal(target, moved.MovedFolder.ParentFolderId);
            Assert.Empty(left.Items);
        }

        [Fact]
        public async Task MissingFileIsReportedAsNotFound()
        {
            await RootAsync();

            var ex = await Assert.ThrowsAsync<AutodeskHttpResponseException>(() => _client.DeleteFileAsync(new DeleteFileRequest(_context, "no-such-file"), _ct));

            Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
            Assert.Equal("NOT_FOUND", ex.InternalErrorCode);
        }

        [Fact]
        public async Task RetriesAfterAServerError()
        {
            var root = await RootAsync();
            _server.InjectFault("/folders", HttpStatusCode.ServiceUnavailable, 1);

            var id = await CreateFolderAsync(root, "After503");

            Assert.NotNull(id);
            Assert.Equal(2, _server.Log.Count(l => l.StartsWith("POST /l2fs/collections/collection-1/filesystems/filesystem-1/folders", StringComparison.Ordinal)));
        }

        private sealed class Authenticator : IDesktopAuthenticator
        {
            public string GetAuthToken() => "user-token";

            public void InvalidateToken()
            {
            }
        }

        private sealed class RequestIds : IRequestIdFallbackProvider
        {
            public string BuildFallbackRequestId() => Guid.NewGuid().ToString();
        }
    }
}

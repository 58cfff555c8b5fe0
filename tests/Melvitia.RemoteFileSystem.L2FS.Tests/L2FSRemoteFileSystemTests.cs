using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Requests;
using CloudServices;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.L2FS;
using Melvitia.RemoteFileSystem.L2FS.Permissions;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.RemoteFileSystem.L2FS.Tests
{
    /// <summary>The L2FS drive's own rules, on answers of the stand-in server on 127.0.0.1.</summary>
    public sealed class L2FSRemoteFileSystemTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly IL2FSClient _client;

        public L2FSRemoteFileSystemTests()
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
            _client = services.BuildServiceProvider().GetRequiredService<IL2FSClient>();
        }

        public void Dispose() => _server.Dispose();

        private sealed class RequestIds : IRequestIdFallbackProvider
        {
            public string BuildFallbackRequestId() => "test-request";
        }

        private sealed class Authenticator : IDesktopAuthenticator
        {
            public string GetAuthToken() => "user-token";

            public void InvalidateToken()
            {
            }
        }

        [Fact]
        public async Task FileSystemPermissionsMapToTheHighestCanonicalPermission()
        {
            var response = await _client.RetrieveFileSystemPermissionsAsync(new RetrieveFileSystemPermissionsRequest(new L2FSContext("collection-1", "filesystem-1")), CancellationToken.None);

            var permissions = PermissionsMapper.Map(response);

            var permission = Assert.Single(permissions);
            Assert.Equal(response.Permissions.Single().Id, permission.FolderId);
            Assert.Equal(CanonicalFilePermission.FullControl, permission.Permission);
        }

        [Fact]
        public void MetaDataRoundTripsThroughItsEnvelope()
        {
            var metaData = new MetaData(MetaDataFormat.Folder, "{\"projectId\":\"p-1\"}");

            var read = MetaData.Deserialize(metaData.Serialize());

            Assert.Equal(MetaDataFormat.Folder, read.Format);
            Assert.Equal("{\"projectId\":\"p-1\"}", read.Data);
        }
    }
}

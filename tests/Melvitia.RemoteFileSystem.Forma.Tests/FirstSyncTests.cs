using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Forma.Responses;
using MediatR;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common.Permissions;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Newtonsoft.Json;
using Xunit;

namespace Melvitia.RemoteFileSystem.Forma.Tests
{
    /// <summary>A Docs project's first sync through the drive's sync client, the sync API answering its two streams.</summary>
    public sealed class FirstSyncTests
    {
        private static Task<IDataSyncResponse<T>> Page<T, TResponse>(string data) where TResponse : class, T =>
            Task.FromResult<IDataSyncResponse<T>>(JsonConvert.DeserializeObject<DataSyncResponse<TResponse>>("{\"current\":{\"data\":[" + data + "]},\"nextSyncToken\":\"next\"}"));

        [Fact]
        public async Task A_first_sync_without_tokens_fetches_the_projects_folders_and_documents_as_a_full_first_sync_response()
        {
            var api = AnsweringStandIn.Create<ISyncClientApi>(
                (nameof(ISyncClientApi.GetFolderSyncResponseAsync), _ => Page<IFolderResponse, FolderResponse>("{\"urn\":\"f-plans\",\"name\":\"Plans\",\"parentUrn\":\"root\"}")),
                (nameof(ISyncClientApi.GetDocumentSyncResponseAsync), _ => Page<IDocumentResponse, DocumentResponse>(
                    "{\"urn\":\"d-1\",\"parentFolderUrn\":\"f-plans\",\"tipVersionUrn\":\"v-1\",\"createdAt\":\"2024-03-01T10:00:00Z\"," +
                    "\"includedVersion\":{\"urn\":\"v-1\",\"name\":\"hello-tower.txt\",\"storageUrn\":\"s-1\",\"updatedAt\":\"2024-03-01T10:00:00Z\",\"revision\":1,\"storageSize\":5}}")));
            var authenticator = AnsweringStandIn.Create<IAuthenticator>((nameof(IAuthenticator.IsAuthenticated), _ => true), ("get_UserId", _ => "user-1"));
            ISyncResponse published = null;
            var subscriber = AnsweringStandIn.Create<IRemoteFileSystemSubscriber>((nameof(IRemoteFileSystemSubscriber.ConsumeSyncResponseAsync), a => { published = (ISyncResponse)a[0]; return Task.CompletedTask; }));
            var client = new SyncClient(new SyncClientApiHelper(authenticator, api), new SyncUpdateFactory(), authenticator,
                new RemoteObjectFactory(NoOpLogger.Instance, AnsweringStandIn.Create<INamingStandardSettings>()), AnsweringStandIn.Create<IMediator>(), subscriber,
                NoOpLogger.Instance, AnsweringStandIn.Create<IRemotePermissionsConsumer>(), "Autodesk.DataSourceType.BIMDocs",
                new FileSystemId("hub", string.Empty), new FileSystemId("root", string.Empty), false, string.Empty, "p1", AnsweringStandIn.Create<IPermissionsSyncPolicy>());

            Assert.True(await client.SyncAsync(CancellationToken.None));

            // The subscription listener starts the subscription (SubscriptionInitializedAsync) on this response.
            Assert.Equal(SyncResponseType.Full.Reason.FirstSync, Assert.IsType<SyncResponseType.Full>(published.ResponseType).SyncReason);
            Assert.Equal("Plans", published.CurrentFolders.Single().Name.ToString());
            Assert.Equal("hello-tower.txt", published.CurrentFiles.Single().Name.ToString());
        }
    }
}

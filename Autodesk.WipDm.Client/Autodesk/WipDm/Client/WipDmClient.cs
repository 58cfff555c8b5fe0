using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;
using Autodesk.WipDm.Client.Entities;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// Calls each operation as POST {base}/{operation name} (for example POST .../GetFolder) with
    /// the request's fields as camel-case JSON. A paged answer is an object with a
    /// "nextPageToken": the call is sent again with that "pageToken" until none comes back, and
    /// the pages' lists and maps are joined.
    /// </summary>
    public sealed class WipDmClient : IWipDmClient, IWipDmPagingClient
    {
        private readonly WipDmTransport _transport;

        /// <param name="http">A client whose BaseAddress is the service's address, ending in '/'.</param>
        public WipDmClient(HttpClient http, WipDmThreeLeggedOptions options)
        {
            _transport = new WipDmTransport(http, options);
        }

        public async Task<JsonResponse<string>> CreateFileStoreUrn(CreateFileStoreUrnRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("CreateFileStoreUrn", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<string> { Body = ToObject<string>(body) };
        }

        public async Task<JsonResponse<List<Folder>>> CreateFolders(CreateFoldersRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("CreateFolders", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<List<Folder>> { Body = ToObject<List<Folder>>(body) };
        }

        public async Task<JsonResponse<CreateVersionedFilesResponse>> CreateVersionedFiles(CreateVersionedFilesRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("CreateVersionedFiles", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<CreateVersionedFilesResponse> { Body = ToObject<CreateVersionedFilesResponse>(body) };
        }

        public async Task<JsonResponse<string>> GetDownloadUrl(GetDownloadUrlRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetDownloadUrl", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<string> { Body = ToObject<string>(body) };
        }

        public async Task<JsonResponse<Folder>> GetFolder(GetFolderRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetFolder", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<Folder> { Body = ToObject<Folder>(body) };
        }

        public async Task<JsonResponse<GetOrCreateFolderPathResponse>> GetOrCreateFolderPath(GetOrCreateFolderPathRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetOrCreateFolderPath", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<GetOrCreateFolderPathResponse> { Body = ToObject<GetOrCreateFolderPathResponse>(body) };
        }

        public async Task<JsonResponse<Dictionary<string, EntityVariant>>> GetEntitiesByPath(GetEntitiesByPathRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetEntitiesByPath", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<Dictionary<string, EntityVariant>> { Body = ByPath(body) };
        }

        public async Task<JsonResponse<VersionAndLineage>> GetVersionedFile(GetVersionedFileRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetVersionedFile", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<VersionAndLineage> { Body = ToObject<VersionAndLineage>(body) };
        }

        public async Task<JsonResponse<RenameEntityResponse>> RenameEntity(RenameEntityRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("RenameEntity", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<RenameEntityResponse> { Body = ToObject<RenameEntityResponse>(body) };
        }

        public async Task<JsonResponse<string>> GetDesignDescription(GetDesignDescriptionRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetDesignDescription", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<string> { Body = ToObject<string>(body) };
        }

        public async Task<JsonResponse<List<Folder>>> GetFolderParents(GetFolderParentsRequest request, CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetFolderParents", Required(request), ct).ConfigureAwait(false);
            return new JsonResponse<List<Folder>> { Body = ToObject<List<Folder>>(body) };
        }

        public async Task<JsonResponse<SystemData>> GetSystemData(CancellationToken ct = default)
        {
            var body = await _transport.SendAsync("GetSystemData", null, ct).ConfigureAwait(false);
            return new JsonResponse<SystemData> { Body = ToObject<SystemData>(body) };
        }

        async Task IWipDmPagingClient.CreateRelationships(CreateRelationshipsRequest request, CancellationToken ct)
        {
            await _transport.SendAsync("CreateRelationships", Required(request), ct).ConfigureAwait(false);
        }

        async Task IWipDmPagingClient.DeleteFolders(DeleteFoldersRequest request, CancellationToken ct)
        {
            await _transport.SendAsync("DeleteFolders", Required(request), ct).ConfigureAwait(false);
        }

        async Task IWipDmPagingClient.DeleteLineages(DeleteLineagesRequest request, CancellationToken ct)
        {
            await _transport.SendAsync("DeleteLineages", Required(request), ct).ConfigureAwait(false);
        }

        async Task<GetEntitiesResponse> IWipDmPagingClient.GetEntities(GetEntitiesRequest request, CancellationToken ct)
        {
            var body = await AllPagesAsync("GetEntities", Required(request), ct).ConfigureAwait(false);
            return ToObject<GetEntitiesResponse>(body);
        }

        async Task<Dictionary<string, EntityVariant>> IWipDmPagingClient.GetEntitiesByPath(GetEntitiesByPathRequest request, CancellationToken ct)
        {
            var body = await AllPagesAsync("GetEntitiesByPath", Required(request), ct).ConfigureAwait(false);
            return ByPath(body);
        }

        async Task<FolderContents> IWipDmPagingClient.QueryFolderContents(QueryFolderContentsRequest request, CancellationToken ct)
        {
            var body = await AllPagesAsync("QueryFolderContents", Required(request), ct).ConfigureAwait(false);
            return ToObject<FolderContents>(body);
        }

        async Task<FolderContents> IWipDmPagingClient.GetFolderContents(GetFolderContentsRequest request, CancellationToken ct)
        {
            var body = await AllPagesAsync("GetFolderContents", Required(request), ct).ConfigureAwait(false);
            return ToObject<FolderContents>(body);
        }

        async Task<RelationshipQueryResults> IWipDmPagingClient.QueryRelationships(QueryRelationshipsRequest request, CancellationToken ct)
        {
            var body = await AllPagesAsync("QueryRelationships", Required(request), ct).ConfigureAwait(false);
            return ToObject<RelationshipQueryResults>(body);
        }

        async Task<MoveObjectsResponse> IWipDmPagingClient.MoveObjects(MoveObjectsRequest request, CancellationToken ct)
        {
            var body = await AllPagesAsync("MoveObjects", Required(request), ct).ConfigureAwait(false);
            return ToObject<MoveObjectsResponse>(body);
        }

        async Task<List<MovedFolder>> IWipDmPagingClient.MoveFolders(MoveFoldersRequest request, CancellationToken ct)
        {
            var body = await AllPagesAsync("MoveFolders", Required(request), ct).ConfigureAwait(false);
            return ToObject<List<MovedFolder>>(body);
        }

        private async Task<JToken> AllPagesAsync(string operation, WipDmRequest request, CancellationToken ct)
        {
            var body = JObject.FromObject(request, WipDmTransport.Serializer);
            JToken? all = null;
            while (true)
            {
                var page = await _transport.SendAsync(operation, body, request.RequestId, ct).ConfigureAwait(false);
                var next = page is JObject pageObject ? (string?)pageObject["nextPageToken"] : null;
                (page as JObject)?.Remove("nextPageToken");
                all = Join(all, page);
                if (string.IsNullOrEmpty(next))
                {
                    return all;
                }
                body["pageToken"] = next;
            }
        }

        /// <summary>Adds a page to what came before: lists are appended, maps merged, values replaced.</summary>
        private static JToken Join(JToken? all, JToken page)
        {
            if (all is JArray allArray && page is JArray pageArray)
            {
                foreach (var item in pageArray)
                {
                    allArray.Add(item);
                }
                return allArray;
            }
            if (all is JObject allObject && page is JObject pageObject)
            {
                foreach (var property in pageObject.Properties())
                {
                    allObject[property.Name] = allObject[property.Name] is JToken existing ? Join(existing, property.Value) : property.Value;
                }
                return allObject;
            }
            return page;
        }

        private static T Required<T>(T request) where T : class
        {
            return request ?? throw new ArgumentNullException(nameof(request));
        }

        private static T ToObject<T>(JToken body)
        {
            return body.Type == JTokenType.Null ? default! : body.ToObject<T>(WipDmTransport.Serializer)!;
        }

        /// <summary>Entities found by path, keyed by the path asked for, ignoring case.</summary>
        private static Dictionary<string, EntityVariant> ByPath(JToken body)
        {
            var found = ToObject<Dictionary<string, EntityVariant>>(body) ?? new Dictionary<string, EntityVariant>();
            return new Dictionary<string, EntityVariant>(found, StringComparer.OrdinalIgnoreCase);
        }

        public void Dispose() => _transport.Dispose();
    }
}

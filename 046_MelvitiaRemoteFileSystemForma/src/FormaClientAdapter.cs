using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.Forma;
using Autodesk.HttpClient.Forma.Requests;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// The drive's view of the Forma HTTP client: the client's assembly can't name the drive's
    /// interface, so each call is handed on to it unchanged.
    /// </summary>
    internal sealed class FormaClientAdapter : IFormaClient
    {
        private readonly FormaClient _client;

        public FormaClientAdapter(FormaClient client)
        {
            _client = client;
        }

        public Task<NamingStandardRuleConfiguration> GetNamingStandardRuleAsync(GetNamingStandardRuleRequest request) => _client.GetNamingStandardRuleAsync(request);

        public Task<NamingStandardV2Response?> GetNamingStandardV2Async(GetNamingStandardRuleRequest request, CancellationToken cancellationToken) => _client.GetNamingStandardV2Async(request, cancellationToken);

        public Task<GetFoldersResponse<T>> GetFoldersByUrnsAsync<T>(GetFoldersRequest request) => _client.GetFoldersByUrnsAsync<T>(request);

        public Task<bool> ProcessFileViewablesAsync(ProcessViewableRequest processViewableRequest) => _client.ProcessFileViewablesAsync(processViewableRequest);

        public Task<MoveDocumentResponse> MoveDocumentsAsync(MoveDocumentRequest moveDocumentRequest) => _client.MoveDocumentsAsync(moveDocumentRequest);

        public Task<IEnumerable<NamingStandardRuleConfiguration>> GetProjectNamingStandardsAsync(GetProjectNamingStandardsRequest getProjectNamingStandardsRequest) => _client.GetProjectNamingStandardsAsync(getProjectNamingStandardsRequest);

        public Task<IEnumerable<FolderCustomAttributeDefinition>> GetFolderAttributesAsync(string projectId, string folderUrn) => _client.GetFolderAttributesAsync(projectId, folderUrn);

        public Task<IEnumerable<FolderAttributeConstraintsResponse>> GetFolderAttributeConstraintsAsync(string projectId, IEnumerable<int> attributeIds) => _client.GetFolderAttributeConstraintsAsync(projectId, attributeIds);

        public Task<DocumentResponse?> RenameDocumentWithAttributesAsync(RenameDocumentWithAttributesRequest request) => _client.RenameDocumentWithAttributesAsync(request);

        public Task<BatchGetDocumentsResponse?> BatchGetDocumentsAsync(BatchGetDocumentsRequest request) => _client.BatchGetDocumentsAsync(request);

        public Task<BatchGetAttributesResponse?> BatchGetAttributesAsync(string projectId, IEnumerable<int> attributeIds) => _client.BatchGetAttributesAsync(projectId, attributeIds);

        public Task<ListItemPageDto?> SearchListItemsAsync(string projectId, int attributeId, string? searchText, string? sort, int offset, int limit, CancellationToken cancellationToken) => _client.SearchListItemsAsync(projectId, attributeId, searchText, sort, offset, limit, cancellationToken);
    }
}

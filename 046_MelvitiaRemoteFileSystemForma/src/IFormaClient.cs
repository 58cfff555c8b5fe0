/*
 * An async client for document management calls. It reads naming standards in two forms and
 * fetches folders by URN with a result type the caller chooses. It processes viewables, moves,
 * renames and batch-reads documents, and reads folder attributes, their constraints, batch
 * attributes and paged list items. Several results are nullable, so callers must handle a null
 * reply. Only GetNamingStandardV2Async and SearchListItemsAsync take a cancellation token.
 * SearchListItemsAsync selects a page by offset and limit, with optional search text and sort that
 * may be null.
 */
using Autodesk.HttpClient.Forma.Requests;
using Autodesk.HttpClient.Forma.Responses;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.Forma
{
	public interface IFormaClient
	{
		Task<NamingStandardRuleConfiguration> GetNamingStandardRuleAsync(GetNamingStandardRuleRequest request);
		Task<NamingStandardV2Response?> GetNamingStandardV2Async(GetNamingStandardRuleRequest request, System.Threading.CancellationToken cancellationToken);
		Task<GetFoldersResponse<T>> GetFoldersByUrnsAsync<T>(GetFoldersRequest request);
		Task<bool> ProcessFileViewablesAsync(ProcessViewableRequest processViewableRequest);
		Task<MoveDocumentResponse> MoveDocumentsAsync(MoveDocumentRequest moveDocumentRequest);
		Task<System.Collections.Generic.IEnumerable<Melvitia.Common.Contracts.FileSystem.Common.NamingStandardRuleConfiguration>> GetProjectNamingStandardsAsync(Autodesk.HttpClient.Forma.Requests.GetProjectNamingStandardsRequest getProjectNamingStandardsRequest);
		Task<System.Collections.Generic.IEnumerable<FolderCustomAttributeDefinition>> GetFolderAttributesAsync(string projectId, string folderUrn);
		Task<System.Collections.Generic.IEnumerable<FolderAttributeConstraintsResponse>> GetFolderAttributeConstraintsAsync(string projectId, System.Collections.Generic.IEnumerable<int> attributeIds);
		Task<DocumentResponse?> RenameDocumentWithAttributesAsync(RenameDocumentWithAttributesRequest request);
		Task<BatchGetDocumentsResponse?> BatchGetDocumentsAsync(BatchGetDocumentsRequest request);
		Task<BatchGetAttributesResponse?> BatchGetAttributesAsync(string projectId, System.Collections.Generic.IEnumerable<int> attributeIds);
		Task<ListItemPageDto?> SearchListItemsAsync(string projectId, int attributeId, string? searchText, string? sort, int offset, int limit, System.Threading.CancellationToken cancellationToken);
	}
}

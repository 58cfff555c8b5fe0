/*
 * Reads paged sync data for documents, folders and folder permissions, and combines folder and
 * document sync statuses. The three public paging methods differ only in which ISyncClientApi call
 * they hand to GetResponsesAsync. That method feeds each page's NextSyncToken into the next call
 * and gathers the pages in order. GetSyncStatusesAsync makes a single status call and splits its
 * results by reference ID into a folder SyncStatus and a document SyncStatus. Apart from the
 * injected authenticator and sync API, the helper keeps no state between calls.
 */
using Autodesk.HttpClient.ACCDocs.Responses;
using Melvitia.RemoteFileSystem.AccDocs.FileSync.Models;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync;

/// <summary>
/// Encapsulates common SyncClientAPI logic.
/// </summary>
internal sealed class SyncClientApiHelper : ISyncClientApiHelper
{

    private readonly IAuthenticator _authenticator;

    private readonly ISyncClientApi _syncClientApi;

    public SyncClientApiHelper(IAuthenticator authenticator, ISyncClientApi syncClientApi)
    {
        _authenticator = authenticator;
        _syncClientApi = syncClientApi;
    }

    /// <summary>
    /// Disposing the helper also disposes the injected sync API, so whoever disposes the helper
    /// ends that API's lifetime too.
    /// </summary>
    public void Dispose()
    {
        _syncClientApi.Dispose();
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<IDataSyncResponse<IDocumentResponse>>> GetDocumentSyncResponsesAsync(
        string initialSyncToken,
        CancellationToken cancellationToken)
    {
        return await GetResponsesAsync(
            initialSyncToken,
            cancellationToken,
            _syncClientApi.GetDocumentSyncResponseAsync).ConfigureAwait(false);
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<IDataSyncResponse<IFolderResponse>>> GetFolderSyncResponsesAsync(string initialSyncToken, CancellationToken cancellationToken)
    {
        return await GetResponsesAsync(
            initialSyncToken,
            cancellationToken,
            _syncClientApi.GetFolderSyncResponseAsync).ConfigureAwait(false);
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<IDataSyncResponse<IPermissionResponse>>> GetFolderPermissionSyncResponseAsync(string syncToken, CancellationToken cancellationToken)
    {
        return await GetResponsesAsync(
            syncToken,
            cancellationToken,
            _syncClientApi.GetFolderPermissionSyncResponseAsync).ConfigureAwait(false);
    }

    /// <inheritdoc/>
    public async Task<ISyncStatuses> GetSyncStatusesAsync(string? folderSyncToken, string documentSyncToken, CancellationToken cancellationToken)
    {
        // A null response is not treated as an error: both results stay null, and each status
        // falls back to its token with Update and Overwrite false.
        IDataSyncStatusResponse? response = await _syncClientApi.GetSyncStatusAsync(folderSyncToken, documentSyncToken, cancellationToken).ConfigureAwait(false);
        IDataSyncStatusResult? folderResult = null;
        IDataSyncStatusResult? documentResult = null;
        if (response != null)
        {
            // Results are keyed by ReferenceId with ordinal, case-sensitive comparison, so only
            // the exact keys "folders" and "documents" are picked up; two results sharing a
            // ReferenceId make ToDictionary throw.
            var resultsByReferenceId = response.Results.ToDictionary(r => r.ReferenceId, StringComparer.Ordinal);
            resultsByReferenceId.TryGetValue("folders", out folderResult);
            resultsByReferenceId.TryGetValue("documents", out documentResult);
        }

        var folderSyncStatus = new SyncStatus(folderResult, folderSyncToken);
        var documentSyncStatus = new SyncStatus(documentResult, documentSyncToken);

        return new SyncStatuses(folderSyncStatus, documentSyncStatus);
    }

    /// <summary>
    /// Stops when authentication is lost before a request, when a page is null, or when a page is
    /// not flagged MoreData true with Overwrite false, and that last page is still kept. For
    /// example, pages flagged MoreData true, true, then false make three calls and return three
    /// pages, while a first page with Overwrite true returns that page alone.
    /// </summary>
    private async Task<IEnumerable<IDataSyncResponse<T>>> GetResponsesAsync<T>(
        string initialSyncToken,
        CancellationToken cancellationToken,
        Func<string, CancellationToken, Task<IDataSyncResponse<T>>> getResponseAsyncFunc)
    {
        var response = new List<IDataSyncResponse<T>>();
        var syncToken = initialSyncToken;
        while (true)
        {
            // Checked before every request, so losing authentication mid-loop returns the pages
            // gathered so far, and an empty list if it was already lost.
            if (!_authenticator.IsAuthenticated())
            {
                break;
            }
            var folderResponse = await getResponseAsyncFunc(syncToken, cancellationToken).ConfigureAwait(false);
            if (folderResponse is null)
            {
                break;
            }

            response.Add(folderResponse);

            syncToken = folderResponse.NextSyncToken;
            if (folderResponse is not { MoreData: true, Overwrite: false })
            {
                break;
            }
        }

        return response;
    }

}

/*
 * Folds the pages returned by a folder sync and a document sync into one SyncUpdates value. Any
 * page with Overwrite set turns the result into a reset request. For each collection, current
 * items are keyed by urn with the last occurrence winning, deleted items are flattened, and the
 * next token is taken from the last page. A separate check on the first folder page detects a root
 * deletion that needs a resubscribe.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Autodesk.HttpClient.Forma.Responses;

using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;

internal sealed class SyncUpdateFactory : ISyncUpdateFactory
{
    public ISyncUpdates CreateSyncUpdates(
        IEnumerable<IDataSyncResponse<IFolderResponse>> folderResponses,
        string? defaultFolderSyncToken,
        IEnumerable<IDataSyncResponse<IDocumentResponse>> documentResponses,
        string? defaultDocumentSyncToken)
    {
        // The inputs are materialized once because each is enumerated several times below.
        var folderResponsesCollection = folderResponses.ToList();
        var documentResponsesCollection = documentResponses.ToList();
        // A single Overwrite page in either collection is enough. For example, pages with
        // Overwrite false, true, false give ResetRequested.
        var updateResult = (folderResponsesCollection.Any(r => r.Overwrite) || documentResponsesCollection.Any(r => r.Overwrite)) ? SyncUpdateResult.ResetRequested : SyncUpdateResult.UpdatesReceived;

        var folderSyncUpdate = CreateSyncUpdateFromDataSyncResponses(folderResponsesCollection, defaultFolderSyncToken);
        var documentSyncUpdate = CreateSyncUpdateFromDataSyncResponses(documentResponsesCollection, defaultDocumentSyncToken);

        // The resubscribe flag depends only on the folder pages.
        return new SyncUpdates(updateResult, folderSyncUpdate, documentSyncUpdate, IsProjectFilesRootDeletion(folderResponsesCollection));
    }

    /// <summary>
    /// The folders collection reports the root folder as deleted when all data under "Project Files" was removed while the root itself still exists.
    /// This requires Melvitia to resubscribe to get the new sync token for the root folder.
    /// </summary>
    private static bool IsProjectFilesRootDeletion(IEnumerable<IDataSyncResponse<IFolderResponse>> folderResponses)
    {
        // Only the first folder page is examined, and an empty sequence yields false.
        var folderResponse = folderResponses.FirstOrDefault();
        if (folderResponse is null || !folderResponse.MoreData)
        {
            return false;
        }

        // For example, a first page with MoreData true, null or empty Current, and exactly one
        // deleted entry returns true. Two deleted entries, or MoreData false, return false.
        return (folderResponse.Current?.Data?.Length ?? 0) == 0
            && folderResponse.Deleted?.Data?.Length == 1;
    }

    private static ISyncUpdate<T> CreateSyncUpdateFromDataSyncResponses<T>(IEnumerable<IDataSyncResponse<T>> dataSyncResponses, string? defaultNextSyncToken)
        where T : class, IResponse
    {
        // Current items from all pages are merged by urn. If urn A appears on pages 1 and 3, the
        // entry from page 3 is kept.
        var currentUrnToLastResponseDictionary = ConvertCollectionToUrnToLastResponseDictionary(DataFromResponseDataArrayContainers(dataSyncResponses.Select(f => f.Current).WhereNotNull()));
        // Deleted items are not deduplicated, so a urn deleted on two pages appears twice.
        var deleted = DataFromResponseDataArrayContainers(dataSyncResponses.Select(f => f.Deleted).WhereNotNull());
        // The token comes from the last page. The default is used when there are no pages or when
        // that page's token is null.
        var lastIteratorToken = dataSyncResponses.LastOrDefault()?.NextSyncToken ?? defaultNextSyncToken;
        return new SyncUpdate<T>(currentUrnToLastResponseDictionary, deleted, lastIteratorToken);
    }

    private static IReadOnlyDictionary<string, T> ConvertCollectionToUrnToLastResponseDictionary<T>(IEnumerable<T> responseCollection)
        where T : IResponse =>
        responseCollection.ToLookup(r => r.Urn).ToImmutableDictionary(g => g.Key, g => g.Last(), StringComparer.Ordinal);

    private static IEnumerable<T> DataFromResponseDataArrayContainers<T>(IEnumerable<IResponseDataArrayContainer<T>> dataDataArrayContainers)
        where T : class =>
        dataDataArrayContainers.SelectMany(c =>
        {
            var data = c.Data;
            // A container whose Data is null contributes no items instead of failing.
            return data ?? Enumerable.Empty<T>();
        }).WhereNotNull();
}

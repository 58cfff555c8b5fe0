/*
 * Holds the outcome of moving documents: the documents that were moved and the errors for
 * individual items. Both are set in the constructor and are never null afterwards.
 */
using System.Collections.Generic;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync.Models
{
    internal class MoveDocumentResponse
    {
        public IEnumerable<DocumentResponse> Results { get; }

        public IEnumerable<MoveDocumentError> Errors { get; }

        public MoveDocumentResponse(IEnumerable<DocumentResponse> results, IEnumerable<MoveDocumentError> errors)
        {
            // A null argument becomes an empty array, so callers can enumerate without null
            // checks. A non-null sequence is kept by reference and not copied.
            Results = results ?? System.Array.Empty<DocumentResponse>();
            Errors = errors ?? System.Array.Empty<MoveDocumentError>();
        }
    }

    /// <summary>
    /// Error entry with a code, title and detail, each stored as given, null included.
    /// </summary>
    internal class MoveDocumentError
    {
        public string Code { get; }
        public string Title { get; }
        public string Detail { get; }

        public MoveDocumentError(string code, string title, string detail)
        {
            Code = code;
            Title = title;
            Detail = detail;
        }
    }
}

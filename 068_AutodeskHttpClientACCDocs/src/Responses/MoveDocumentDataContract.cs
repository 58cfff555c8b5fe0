/*
 * Holds the outcome of a document move: the moved documents as results, and each failure's code,
 * title and detail as errors.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using System.Collections.Generic;

public sealed class MoveDocumentResponse
{
    public MoveDocumentResponse(IEnumerable<DocumentResponse> results, IEnumerable<MoveDocumentError> errors)
    {
        // Null results or errors become empty arrays, so callers can enumerate both without
        // checking for null.
        this.Results = results ?? System.Array.Empty<DocumentResponse>();
        this.Errors = errors ?? System.Array.Empty<MoveDocumentError>();
    }

    public IEnumerable<DocumentResponse> Results { get; }

    public IEnumerable<MoveDocumentError> Errors { get; }
}

public sealed class MoveDocumentError
{
    public MoveDocumentError(string code, string title, string detail)
    {
        this.Code = code;
        this.Title = title;
        this.Detail = detail;
    }

    public string Code { get; }
    public string Title { get; }
    public string Detail { get; }
}

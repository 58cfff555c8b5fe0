/*
 * Matches an error code against an HTTP response exception by comparing it, ignoring case, to a
 * list of codes and titles drawn from the exception. Only JsonApiException supplies such a list,
 * taken from the errors of its JSON:API document. Any other exception type yields an empty list,
 * so matching fails for it.
 */
using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.Exceptions;
using Autodesk.Http;
using Autodesk.Http.JsonApi;
using Autodesk.JsonApi.Model;
using Melvitia.Http;

namespace Melvitia.RemoteFileSystem.AccDocs.Utilities;

internal class DefaultHttpExceptionParser : DefaultResponseExceptionParser
{
    [SuppressMessage(
        "MicrosoftCodeAnalysisCorrectness",
        "RS1034",
        Justification = "'Overridden member cannot change 'cref' attribute from original in published API.'")]
    public override bool HasMatchingInternalErrorCode(HttpResponseException httpResponseException, string errorCode)
    {
        return FindError(httpResponseException, errorCode);
    }

    private static bool FindError(HttpResponseException exception, string errorCode)
    {
        // Any stops at the first hit, and the list is produced lazily, so later errors are not
        // read once one matches. For an error with code E42 and title Not Found, both "e42" and
        // "not found" match.
        return GetInternalErrorCodes(exception).Any(ec => string.Equals(ec, errorCode, StringComparison.OrdinalIgnoreCase));
    }

    // Order of extraction of internal error codes and titles matters:
    // Each of them will be used as a search key.
    private static IEnumerable<string> GetInternalErrorCodes(HttpResponseException httpResponseException)
    {
        switch (httpResponseException)
        {
            case JsonApiException jsonApiException:
                {
                    // A missing error or response, or a null document, leaves the list empty.
                    var jsonApiResponse = jsonApiException.JsonApiError?.JsonApiResponse;
                    if (jsonApiResponse?.Document != null)
                    {
                        // An error whose ErrorCode is null is dropped here along with its title,
                        // while one with an empty ErrorCode passes this filter and still
                        // contributes a non-blank title.
                        IEnumerable<Error> errors = jsonApiResponse.Document.Errors.Where(e => e?.ErrorCode != null);

                        foreach (var error in errors)
                        {
                            if (!string.IsNullOrWhiteSpace(error.ErrorCode))
                                yield return error.ErrorCode.GetNonNullOrThrow(nameof(error.ErrorCode), nameof(GetInternalErrorCodes));

                            // Get error title as well, it is crucial to determine some of the error messages.
                            if (!string.IsNullOrWhiteSpace(error.Title))
                                yield return error.Title;
                        }
                    }

                    break;
                }
            default:
                {
                    yield break;
                }
        }
    }
}

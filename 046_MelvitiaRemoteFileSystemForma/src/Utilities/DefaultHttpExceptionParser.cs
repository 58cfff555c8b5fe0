/*
 * Decides whether an HTTP response exception carries a given internal error code by scanning the
 * JSON:API error document it holds. The public override hands off to a case-insensitive search
 * over a lazily produced sequence. That sequence holds both the error codes and the error titles,
 * so the requested code matches when it equals either one. Exceptions that are not
 * JsonApiException produce an empty sequence, so the check returns false for them.
 */
namespace Melvitia.RemoteFileSystem.Forma.Utilities;

using System.Collections.Generic;
using Autodesk.Common.Exceptions;
using Autodesk.Http;
using Autodesk.Http.JsonApi;
using Autodesk.JsonApi.Model;
using Melvitia.Http;
using NullableReferenceTypesSupport;

internal class DefaultHttpExceptionParser : DefaultResponseExceptionParser
{
    public override bool HasMatchingInternalErrorCode(HttpResponseException httpResponseException, string errorCode)
    {
        return FindError(httpResponseException, errorCode);
    }

    private static bool FindError(HttpResponseException exception, string errorCode)
    {
        return GetInternalErrorCodes(exception).Any(ec => string.Equals(ec, errorCode, System.StringComparison.OrdinalIgnoreCase));
    }

    private static IEnumerable<string> GetInternalErrorCodes(HttpResponseException httpResponseException)
    {
        if (httpResponseException is JsonApiException jsonApiException)
        {
            // When the JSON:API error, its response or its document is missing, the chain yields
            // null and the sequence below ends empty.
            var errors = jsonApiException.JsonApiError?.JsonApiResponse?.Document?.Errors.Where(e => e?.ErrorCode is not null);
            if (errors is not null)
            {
                foreach (var error in errors)
                {
                    if (!string.IsNullOrWhiteSpace(error.ErrorCode))
                    {
                        yield return ExceptionUtils.GetNonNullOrThrow(error.ErrorCode, nameof(Error.ErrorCode), nameof(GetInternalErrorCodes));
                    }

                    // Titles are yielded as well, so a caller asking for "NotFound" also matches
                    // an error whose title is "notfound".
                    if (!String.IsNullOrWhiteSpace(error.Title))
                    {
                        yield return error.Title;
                    }
                }
            }
        }
    }
}

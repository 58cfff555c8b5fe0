/*
 * Turns an AutodeskHttpResponseException into an ExpectedHttpException by reading error codes from
 * the JSON response payload and passing them, together with the exception's own InternalErrorCode,
 * to HttpExceptionMapper. GetInternalErrorCodes extracts the codes. ConvertToExpectedException
 * builds a case-insensitive matcher over them and picks a single code for display.
 */
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.Http.JsonApi;
using Melvitia.Common.Utilities.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Melvitia.RemoteFileSystem.Common.Utilities;

namespace Melvitia.RemoteFileSystem.AccDocs.Utilities;

/// <summary>
/// Provides a mechanism to convert a exception of type <see cref="AutodeskHttpResponseException"/> to
/// a user-displayable exception of type <see cref="ExpectedHttpException"/>.
/// </summary>
public static class AutodeskHttpExceptionConverter
{
    private const string ErrorsArrayKey = "errors";
    private const string ErrorCodeKey = "code";

    /// <summary>
    /// Converts the response exception to a user-displayable exception of type <see cref="ExpectedHttpException"/>.
    /// </summary>
    /// <param name="ex">The exception to convert.</param>
    /// <returns>A user-displayable exception instance.</returns>
    public static ExpectedHttpException ConvertToExpectedException(AutodeskHttpResponseException ex)
    {
        var httpRequestInfo = new HttpRequestInfo(
            ex.Request?.ToString() ?? string.Empty,
            "ACCDocs",
            ex.Request);
        var displayFormatter = new HttpErrorDisplayFormatter(new CultureInfoProvider());

        var errorCodes = GetInternalErrorCodes(ex.ResponsePayload).ToList();
        // A code matches if it appears in the payload or equals ex.InternalErrorCode, ignoring
        // case either way; with payload codes A and B and InternalErrorCode C, both "b" and "c"
        // match.
        var matchable = new HashSet<string>(errorCodes, StringComparer.OrdinalIgnoreCase);
        bool IsErrorCode(string code) =>
            matchable.Contains(code) ||
            string.Equals(ex.InternalErrorCode, code, StringComparison.OrdinalIgnoreCase);
        // The first payload code is used for display, and InternalErrorCode only when the payload
        // yields none; for example, payload {"errors":[{"code":"X"}]} displays X.
        var displayCode = errorCodes.FirstOrDefault() ?? ex.InternalErrorCode;

        return HttpExceptionMapper.MapToException(
            isErrorCode: IsErrorCode,
            httpRequestInfo: httpRequestInfo,
            ex: ex,
            statusCode: ex.StatusCode,
            responsePayload: ex.ResponsePayload,
            internalErrorCode: displayCode,
            displayFormatter: displayFormatter);
    }

    private static IEnumerable<string> GetInternalErrorCodes(string? responsePayload)
    {
        // A missing or blank payload yields no codes, and no parse is attempted.
        if (string.IsNullOrWhiteSpace(responsePayload))
        {
            return Enumerable.Empty<string>();
        }

        try
        {
            // A payload with no "errors" key, or one whose value is not an array, also yields
            // nothing.
            if (JObject.Parse(responsePayload)[ErrorsArrayKey] is not JArray errorsArray)
            {
                return Enumerable.Empty<string>();
            }

            var codes = new List<string>();
            foreach (var error in errorsArray)
            {
                var code = error?[ErrorCodeKey]?.ToString();
                // Entries with no code or a blank one are skipped, so
                // {"errors":[{"code":"A"},{},{"code":"B"}]} gives A then B.
                if (!string.IsNullOrWhiteSpace(code))
                {
                    codes.Add(code);
                }
            }

            return codes;
        }
        catch (JsonException)
        {
            // Text that does not parse as a JSON object, including a bare array, yields no codes
            // instead of letting the parse exception escape.
            return Enumerable.Empty<string>();
        }
    }
}

namespace Melvitia.RemoteFileSystem.Forma.Utilities;

using System.Collections.Generic;
using System.Linq;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Common.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class AutodeskHttpExceptionConverter
{
    // Forma / ACC API error body shape: { "errors": [ { "code": "..." }, ... ] }.
    private const string ErrorsArrayKey = "errors";
    private const string ErrorCodeKey = "code";

    public static ExpectedHttpException ConvertToExpectedException(AutodeskHttpResponseException ex)
    {
        // Parse every error.code from the response body and feed them into the matcher.
        var httpRequestInfo = new HttpRequestInfo(ex.Request?.ToString() ?? "", "ACCDocs", ex.Request);
        var displayFormatter = new HttpErrorDisplayFormatter(new CultureInfoProvider());

        var internalErrorCodesFromPayload = GetInternalErrorCodes(ex.ResponsePayload).ToList();
        // Matching ignores case, so "NotFound" in the body also satisfies a check for "notfound".
        var internalErrorCodesSet = new HashSet<string>(internalErrorCodesFromPayload, System.StringComparer.OrdinalIgnoreCase);

        // A code matches if it appears anywhere in the body's errors array or equals the
        // exception's own InternalErrorCode.
        bool IsInternalErrorCodeMatch(string code)
        {
            return internalErrorCodesSet.Contains(code)
                || string.Equals(ex.InternalErrorCode, code, System.StringComparison.OrdinalIgnoreCase);
        }

        // Primary code: first body-parsed code when available, otherwise the JsonApi-level InternalErrorCode.
        var internalErrorCode = internalErrorCodesFromPayload.FirstOrDefault() ?? ex.InternalErrorCode;

        return HttpExceptionMapper.MapToException(
            IsInternalErrorCodeMatch,
            httpRequestInfo,
            ex,
            ex.StatusCode,
            ex.ResponsePayload,
            internalErrorCode,
            displayFormatter);
    }

    private static IEnumerable<string> GetInternalErrorCodes(string? responsePayload)
    {
        // A null, empty or whitespace body yields no codes instead of failing to parse.
        if (string.IsNullOrWhiteSpace(responsePayload))
        {
            return System.Linq.Enumerable.Empty<string>();
        }

        try
        {
            var jObject = JObject.Parse(responsePayload!);
            // A missing "errors" key, or one that is not an array, yields no codes.
            if (jObject[ErrorsArrayKey] is not JArray errors)
            {
                return System.Linq.Enumerable.Empty<string>();
            }

            var codes = new List<string>();
            foreach (var entry in errors)
            {
                // Entries without a code, or with a blank one, are skipped rather than added as
                // empty strings.
                var code = entry?[ErrorCodeKey]?.ToString();
                if (!string.IsNullOrWhiteSpace(code))
                {
                    codes.Add(code!);
                }
            }

            return codes;
        }
        catch (JsonException)
        {
            // Body is not JSON-shaped (e.g. empty 401 with no payload, or an unrelated text response);
            // fall back to the top-level InternalErrorCode logic in the caller.
            return System.Linq.Enumerable.Empty<string>();
        }
    }
}

using System;
using System.Globalization;
using System.Net;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>
/// The answer side of a failed HTTP call: the status the service answered with, or the reason the
/// request got no answer.
/// </summary>
public sealed class HttpResponseInfo
{
    private HttpResponseInfo(HttpErrorType errorType, string errorCode, string? response, string? internalErrorCode)
    {
        ErrorType = errorType;
        ErrorCode = errorCode;
        Response = response;
        InternalErrorCode = internalErrorCode;
    }

    public HttpErrorType ErrorType { get; }

    /// <summary>The status code as a number ("404"), or the number of the request's failure status ("14" for a timeout).</summary>
    public string ErrorCode { get; }

    /// <summary>The answer as text; null when there was none.</summary>
    public string? Response { get; }

    public string? InternalErrorCode { get; }

    /// <summary>The service answered with a failure status.</summary>
    /// <param name="responseReasonPhrase">The service's own code or short text of the error; kept as <see cref="InternalErrorCode"/>.</param>
    public static HttpResponseInfo FromResponseError(HttpStatusCode statusCode, string? response = null, string? responseReasonPhrase = null)
    {
        return FromResponseError(((int)statusCode).ToString(CultureInfo.InvariantCulture), response, responseReasonPhrase);
    }

    /// <summary>The service answered with a failure whose code is already text.</summary>
    public static HttpResponseInfo FromResponseError(string? errorCode, string? response, string? internalErrorCode)
    {
        return new HttpResponseInfo(HttpErrorType.ErrorResponse, errorCode ?? string.Empty, response, internalErrorCode);
    }

    /// <summary>The request got no answer (no connection, timeout, name not resolved...).</summary>
    public static HttpResponseInfo FromRequestError(WebExceptionStatus status)
    {
        return new HttpResponseInfo(HttpErrorType.WebExceptionStatus, ((int)status).ToString(CultureInfo.InvariantCulture), null, null);
    }

    /// <summary>Whether a service's error code says that the access token was refused (invalid, empty or expired).</summary>
    public static bool ContainsInvalidTokenAuthError(string internalErrorCode)
    {
        if (string.IsNullOrEmpty(internalErrorCode))
        {
            return false;
        }

        var code = internalErrorCode.ToUpperInvariant();
        return code.Contains("TOKEN") && (code.Contains("INVALID") || code.Contains("EXPIRED") || code.Contains("EMPTY"));
    }
}

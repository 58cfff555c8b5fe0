using System;
using System.Runtime.Serialization;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>
/// A failed HTTP call reported to the user: the request, the answer (or why there was none) and a
/// message for display. The HTTP details are also put in <see cref="Exception.Data"/> under
/// "HttpExpectedException.*", where a wrapping exception reads them back.
/// </summary>
[Serializable]
public class ExpectedHttpException : ExpectedException, IExpectedHttpException
{
    private const string HttpPrefix = "HttpExpectedException.";

    public ExpectedHttpException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException = null, IExpectedExceptionDisplayFormatter? formatter = null)
        : this(requestInfo, responseInfo, innerException,
            formatter?.GetMessage(responseInfo.ErrorType, responseInfo.ErrorCode, responseInfo.InternalErrorCode!, innerException!)
            ?? innerException?.Message
            ?? $"{requestInfo.Service}: HTTP error {responseInfo.ErrorCode}")
    {
    }

    protected ExpectedHttpException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception? innerException, string message)
        : base(message, innerException, requestInfo.Service, responseInfo.ErrorCode, innerException?.Message)
    {
        HttpRequest = requestInfo.Request;
        HttpResponse = responseInfo.Response;
        Service = requestInfo.Service;
        Endpoint = requestInfo.Endpoint;
        InternalErrorCode = responseInfo.InternalErrorCode;
        HttpErrorType = responseInfo.ErrorType;
        Data[HttpPrefix + nameof(HttpRequest)] = HttpRequest;
        Data[HttpPrefix + nameof(HttpResponse)] = HttpResponse;
        Data[HttpPrefix + nameof(Service)] = Service;
        Data[HttpPrefix + nameof(Endpoint)] = Endpoint?.ToString();
        Data[HttpPrefix + nameof(InternalErrorCode)] = InternalErrorCode;
    }

    protected ExpectedHttpException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        HttpRequest = Data[HttpPrefix + nameof(HttpRequest)] as string;
        HttpResponse = Data[HttpPrefix + nameof(HttpResponse)] as string;
        Service = Data[HttpPrefix + nameof(Service)] as string ?? string.Empty;
        Endpoint = Uri.TryCreate(Data[HttpPrefix + nameof(Endpoint)] as string, UriKind.Absolute, out var endpoint) ? endpoint : null;
        InternalErrorCode = Data[HttpPrefix + nameof(InternalErrorCode)] as string;
    }

    /// <summary>The request as text.</summary>
    public string? HttpRequest { get; }

    /// <summary>The answer as text; null when the request got none.</summary>
    public string? HttpResponse { get; }

    /// <summary>The name of the service that failed.</summary>
    public string Service { get; }

    public Uri? Endpoint { get; }

    /// <summary>The service's own error code, if it gave one.</summary>
    public string? InternalErrorCode { get; }

    public HttpErrorType HttpErrorType { get; }
}

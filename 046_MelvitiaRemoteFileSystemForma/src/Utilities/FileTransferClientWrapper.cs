/*
 * Wraps a file-transfer client so each download, upload, object-details and size-limit call is
 * timed in a performance log and its failures leave as the program's expected-exception types.
 * Every public method passes a lambda to one shared helper. The helper awaits the lambda, maps
 * each known exception family to an ExpectedHttpException, an ExpectedException or an
 * invalid-token variant, and disposes the performance log in every outcome. The public constructor
 * builds the inner client from configuration through dependency injection. The internal one lets a
 * ready client and formatter be passed in directly.
 */
namespace Melvitia.RemoteFileSystem.Forma.Utilities;

using System.IO;
using System.Net.Http;
using System.Net;
using Autodesk.Common.Logging;
using Autodesk.FileTransfer.Client;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.Http;
using Autodesk.Http.OAuth;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Resource;
using Melvitia.RemoteFileSystem.Common.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

public class FileTransferClientWrapper : IFileTransferClient
{
    private const string ServiceName = "FileTransferClient";
    /// <summary>
    /// Endpoint reported for timeouts and transport failures, whose exceptions carry no request URI
    /// here.
    /// </summary>
    private readonly Uri UnknownUri = new Uri("http://www.unknown");
    private readonly IFileTransferClient _client;
    private readonly ILogger _logger;
    private readonly IExpectedExceptionDisplayFormatter _formatter;

    /// <summary>
    /// Builds the inner client from configuration and an error formatter from the culture provider,
    /// then defers to the internal constructor.
    /// </summary>
    public FileTransferClientWrapper(IClientConfiguration config, ILogger logger, ICultureInfoProvider cultureInfoProvider)
        : this(CreateClient(config), logger, new HttpErrorDisplayFormatter(cultureInfoProvider))
    {
    }

    internal FileTransferClientWrapper(
        IFileTransferClient client,
        ILogger logger,
        IExpectedExceptionDisplayFormatter formatter)
    {
        _client = client;
        // Scoping the logger with the service name tags this wrapper's log entries, including its
        // performance logs, with that context.
        _logger = logger.CreateContextLogger(new[] { ServiceName }, null);
        _formatter = formatter;
    }

    private static IFileTransferClient CreateClient(IClientConfiguration config)
    {
        var services = new ServiceCollection();
        services.AddFileTransferClient(config);
        // A new service collection is built for each wrapper, so the inner client is resolved from
        // its own provider rather than the host's container.
        return services.BuildServiceProviderWithValidationInDebug().GetRequiredService<IFileTransferClient>();
    }

    /// <summary>
    /// The download and upload overloads differ only in whether scopes are passed; each forwards
    /// its arguments and cancellation token unchanged.
    /// </summary>
    public async Task<IFileTransferClientDownloadResult> DownloadFileAsync(string bucketKey, string objectKey, Stream destination, string requestIdPrefix, CancellationToken ct = default)
    {
        return await FileTransferCommonAsync(async () => await _client.DownloadFileAsync(bucketKey, objectKey, destination, requestIdPrefix, ct));
    }

    public async Task<IFileTransferClientDownloadResult> DownloadFileAsync(string bucketKey, string objectKey, string scopes, Stream destination, string requestIdPrefix, CancellationToken ct = default)
    {
        return await FileTransferCommonAsync(async () => await _client.DownloadFileAsync(bucketKey, objectKey, scopes, destination, requestIdPrefix, ct));
    }

    public async Task<IFileTransferClientUploadResult> UploadFileAsync(string bucketKey, string objectKey, string path, string requestIdPrefix, CancellationToken ct = default)
    {
        return await FileTransferCommonAsync(async () => await _client.UploadFileAsync(bucketKey, objectKey, path, requestIdPrefix, ct));
    }

    public async Task<IFileTransferClientUploadResult> UploadFileAsync(string bucketKey, string objectKey, string scopes, string path, string requestIdPrefix, CancellationToken ct = default)
    {
        return await FileTransferCommonAsync(async () => await _client.UploadFileAsync(bucketKey, objectKey, scopes, path, requestIdPrefix, ct));
    }

    /// <summary>
    /// CallerMemberName fills caller with the name of the public method that invoked this helper,
    /// for example "UploadFileAsync", which labels the performance log.
    /// </summary>
    private async Task<T> FileTransferCommonAsync<T>(Func<Task<T>> action, [System.Runtime.CompilerServices.CallerMemberName] string? caller = default)
    {
        var performanceLog = _logger.CreatePerformanceLog(LogType.Information, new[] { "ServerCall" }, null, $"{caller} API called");
        try
        {
            // Awaiting here, not returning the task, keeps failures inside this try, so the
            // handlers below translate them and the finally times the whole call.
            return await action();
        }
        catch (TimeoutException timeoutException)
        {
            // A timeout has no response, so it is reported as a 504 Gateway Timeout against the
            // service name and the fallback endpoint.
            var httpRequestInfo = new HttpRequestInfo("Unknown", ServiceName, UnknownUri);
            var httpResponseInfo = HttpResponseInfo.FromResponseError(HttpStatusCode.GatewayTimeout, null, "TimeoutException");
            throw new ExpectedHttpException(httpRequestInfo, httpResponseInfo, timeoutException, _formatter);
        }
        catch (ServiceApiException serviceApiException)
        {
            var httpRequestInfo = new HttpRequestInfo(serviceApiException.Response.RequestMessage!.RequestUri!.ToString(), serviceApiException.ServiceName, serviceApiException.Response.RequestMessage.RequestUri);
            // The service's internal error code travels with the status and the raw response text
            // so the token check below can inspect it.
            var httpResponseInfo = HttpResponseInfo.FromResponseError(serviceApiException.Response.StatusCode, serviceApiException.Response.ToString(), serviceApiException.InternalErrorCode);

            string? internalErrorCode = httpResponseInfo.InternalErrorCode ?? string.Empty;
            // An internal code recognised as an invalid-token auth error is logged under the Sso
            // tag and becomes InvalidTokenExpectedHttpException with the fixed token message; any
            // other service error falls through to a plain ExpectedHttpException.
            if (!string.IsNullOrEmpty(internalErrorCode) && HttpResponseInfo.ContainsInvalidTokenAuthError(internalErrorCode))
            {
                _logger.Log(LogType.Error, Tags.Sso, null, internalErrorCode);

                throw new InvalidTokenExpectedHttpException(
                    httpRequestInfo,
                    httpResponseInfo,
                    serviceApiException,
                    Resources.InvalidTokenExceptionMessage);
            }

            throw new ExpectedHttpException(httpRequestInfo, httpResponseInfo, serviceApiException, _formatter);
        }
        catch (HttpRequestException e)
        {
            // Falls back to ConnectFailure when the request exception does not wrap a
            // WebException, so a transport error always carries some status.
            WebExceptionStatus webExceptionStatus = WebExceptionStatus.ConnectFailure;
            if (e.InnerException is WebException webException)
            {
                webExceptionStatus = webException.Status;
            }

            var httpRequestInfo = new HttpRequestInfo("Unknown", ServiceName, UnknownUri);
            var httpResponseInfo = HttpResponseInfo.FromRequestError(webExceptionStatus);
            throw new ExpectedHttpException(httpRequestInfo, httpResponseInfo, e, _formatter);
        }
        catch (JsonException jsonException)
        {
            // Malformed JSON in a response becomes a general expected exception with undetermined
            // severity, keeping the parser's message as its detail.
            throw new ExpectedException(
                    Common.Properties.Resources.HttpResponseStatusMessageGeneral,
                    jsonException,
                    ServiceName,
                    "Unknown",
                    jsonException.Message,
                    SeverityLevel.Undetermined);
        }
        catch (FileTransferClientException fileTransferClientException)
        {
            // Client-side transfer failures get the same general message but no extra detail.
            throw new ExpectedException(
                    Common.Properties.Resources.HttpResponseStatusMessageGeneral,
                    fileTransferClientException,
                    ServiceName,
                    "Unknown",
                    null,
                    SeverityLevel.Undetermined);
        }
        catch (OAuthTokenInvalidException oAuthTokenInvalidException)
        {
            // The token rejection is logged with its error summary, then rethrown as an
            // invalid-token HTTP exception built from the rejected response.
            _logger.Log(LogType.Error, Tags.Sso, null, "OAuthTokenInvalidException: Token provided in the request is either invalid, empty or expired. ErrorSummary = {errorSummary}", oAuthTokenInvalidException.ErrorSummary);

            var httpRequestInfo = new HttpRequestInfo(oAuthTokenInvalidException.Response.RequestMessage!.RequestUri!.ToString(), ServiceName, oAuthTokenInvalidException.Response.RequestMessage.RequestUri);
            var httpResponseInfo = HttpResponseInfo.FromResponseError(oAuthTokenInvalidException.Response.StatusCode, oAuthTokenInvalidException.Response.ToString(), null);

            throw new InvalidTokenExpectedHttpException(httpRequestInfo, httpResponseInfo, oAuthTokenInvalidException, Resources.InvalidTokenExceptionMessage);
        }
        catch (Exception e) when (e is IInvalidTokenException)
        {
            // This handler catches other exceptions marked as invalid-token, including ones the
            // inner client already wrapped. Exceptions thrown from the earlier handlers are not
            // caught again here, because a try's handlers see only errors from its own body.
            _logger.Log(LogType.Error, Tags.Sso, null, "IInvalidTokenException: Token provided in the request is either invalid, empty or expired. ErrorSummary = {errorSummary}", e.InnerException == null ? string.Empty : e.InnerException.Message);
            // An existing InvalidTokenExpectedHttpException is rebuilt from its own request and
            // response details, so they survive. Any other token exception loses them and becomes
            // a bare InvalidTokenExpectedException.
            if (e is InvalidTokenExpectedHttpException expectedHttpException)
            {
                var httpRequestInfo = new HttpRequestInfo(expectedHttpException.HttpRequest, expectedHttpException.Service, expectedHttpException.Endpoint);
                var httpResponseInfo = HttpResponseInfo.FromResponseError(expectedHttpException.ErrorCode, expectedHttpException.HttpResponse, expectedHttpException.InternalErrorCode);

                throw new InvalidTokenExpectedHttpException(httpRequestInfo, httpResponseInfo, e, Resources.InvalidTokenExceptionMessage);
            }

            throw new InvalidTokenExpectedException(Resources.InvalidTokenExceptionMessage);
        }
        finally
        {
            // Disposing in finally ends the performance log whether the call succeeded or threw.
            performanceLog.Dispose();
        }
    }

    /// <summary>
    /// Even this parameterless query goes through the shared helper, so a failed size-limit lookup
    /// surfaces the same way as a failed transfer.
    /// </summary>
    public async Task<long> GetMaxFileSizeForUploadAsync()
    {
        return await FileTransferCommonAsync(async () => await _client.GetMaxFileSizeForUploadAsync());
    }

    public async Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(
        string bucketKey,
        string objectKey,
        string requestIdPrefix,
        CancellationToken ct = default)
    {
        return await FileTransferCommonAsync(async () => await _client.GetObjectDetailsAsync(bucketKey, objectKey, requestIdPrefix, ct));
    }

    public async Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(
        string bucketKey,
        string objectKey,
        string scopes,
        string requestIdPrefix,
        CancellationToken ct = default)
    {
        return await FileTransferCommonAsync(async () => await _client.GetObjectDetailsAsync(bucketKey, objectKey, scopes, requestIdPrefix, ct));
    }
}

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Http.Pipeline;

namespace Melvitia.Http;

/// <summary>
/// Gives every call a request id (a caller's own id is kept) and the user's id, and logs each call with
/// its answer. Failed answers are passed on unchanged, for an exception handler further out.
/// </summary>
public sealed class CommonHttpPipelineHandler : RestClientPipelineDelegatingHandler
{
    private readonly string _serviceName;
    private readonly string _requestIdPrefix;
    private readonly ILogger _logger;
    private readonly string? _userId;
    private readonly string _requestIdHeader;
    private readonly string _userIdHeader;

    public CommonHttpPipelineHandler(string serviceName, string requestIdPrefix, ILogger logger, string? userId, string requestIdHeader, string userIdHeader)
    {
        _serviceName = serviceName;
        _requestIdPrefix = requestIdPrefix;
        _logger = logger.CreateContextLogger(new[] { "ServerCall", serviceName });
        _userId = userId;
        _requestIdHeader = requestIdHeader;
        _userIdHeader = userIdHeader;
    }

    public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
    {
        var request = context.RequestContext.HttpRequest;
        var requestId = request.Headers.TryGetValues(_requestIdHeader, out var ids) ? ids.FirstOrDefault() : null;
        if (string.IsNullOrEmpty(requestId))
        {
            requestId = _requestIdPrefix + Guid.NewGuid();
            request.Headers.TryAddWithoutValidation(_requestIdHeader, requestId);
        }

        if (!string.IsNullOrEmpty(_userId) && !request.Headers.Contains(_userIdHeader))
        {
            request.Headers.TryAddWithoutValidation(_userIdHeader, _userId);
        }

        var name = context.RequestContext.RequestName ?? request.Method.Method;
        var watch = Stopwatch.StartNew();
        try
        {
            await InnerHandler.SendAsync(context, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.Log(LogType.Error, null, null, ex, "{0} {1} {2} failed after {3} ms (request id {4})", _serviceName, name, request.RequestUri, watch.ElapsedMilliseconds, requestId);
            throw;
        }

        var response = context.ResponseContext.HttpResponse;
        var failed = response == null || !response.IsSuccessStatusCode;
        _logger.Log(failed ? LogType.Warning : LogType.Info, null, null, null, "{0} {1} {2} answered {3} in {4} ms (request id {5})",
            _serviceName, name, request.RequestUri, response == null ? 0 : (int)response.StatusCode, watch.ElapsedMilliseconds, requestId);
    }
}

/*
 * A pipeline step that awaits the rest of the REST client pipeline and, when it fails, logs the
 * failure and rethrows it as an application exception picked by the failure's type. Request info
 * (URI and service name) is built from the context before dispatch. HTTP response errors go to
 * HttpExceptionMapper together with a predicate and a summary from the injected response parser.
 * Failure types without a case fall through the switch, and the original exception is rethrown
 * unchanged.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.OAuth;
using Autodesk.Http.Pipeline;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Resource;
using Melvitia.Http;
using Polly.CircuitBreaker;
using ExceptionUtils = Autodesk.Common.Exceptions.ExceptionUtils;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.RemoteFileSystem.Forma.Utilities
{
    public class HttpRequestExceptionHandler : RestClientPipelineDelegatingHandler
    {
        /// <summary>
        /// Used both as a tag on the context logger and as the service name in each
        /// HttpRequestInfo.
        /// </summary>
        private readonly string _serviceName;
        private readonly IHttpResponseExceptionParser _exceptionParser;
        private readonly IExpectedExceptionDisplayFormatter _displayFormatter;
        /// <summary>
        /// Holds a context logger tagged with "ServerCall" and the service name, not the logger
        /// passed in.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Uses DefaultHttpExceptionParser when the caller has no parser of its own.
        /// </summary>
        public HttpRequestExceptionHandler(string serviceName, IExpectedExceptionDisplayFormatter displayFormatter, ILogger logger)
            : this(serviceName, displayFormatter, new DefaultHttpExceptionParser(), logger)
        {
        }

        public HttpRequestExceptionHandler(string serviceName, IExpectedExceptionDisplayFormatter displayFormatter, IHttpResponseExceptionParser exceptionParser, ILogger logger)
        {
            // serviceName is not checked, so a null name reaches the logger tags and the request
            // info.
            Check.IsNotNull(exceptionParser, "exceptionParser");
            Check.IsNotNull(displayFormatter, "displayFormatter");
            Check.IsNotNull(logger, "logger");

            _serviceName = serviceName;
            _exceptionParser = exceptionParser;
            _displayFormatter = displayFormatter;
            _logger = logger.CreateContextLogger(new[] { "ServerCall", serviceName }, null);
        }

        public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            // The base call starts the downstream pipeline with the token; its failure only
            // surfaces when the task is awaited in the overload below.
            Task baseTask = base.InvokeAsync(context, cancellationToken);
            await InvokeAsync(context, baseTask);
        }

        // Separated for unit tests
        internal async Task InvokeAsync(IRestClientContext context, Task baseTask)
        {
            try
            {
                await baseTask.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Every failure is logged here, including types the switch leaves untranslated.
                _logger.LogError(ex, "{RequestName} failed", context.RequestContext.RequestName);
                ThrowAppropriateException(ex, context);
                // Only reached for types the switch does not handle, since each handled case
                // throws; the bare throw keeps the original stack trace.
                throw;
            }
        }

        private void ThrowExpectedException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception ex)
        {
            // Without request info, for example when the context has no HTTP request, a generic
            // ExpectedException wraps the original and the response info is dropped.
            throw requestInfo != null
                ? new ExpectedHttpException(requestInfo, responseInfo, ex, _displayFormatter)
                : new ExpectedException(ex);
        }

        private HttpRequestInfo MakeRequestInfo(IRestClientContext context)
        {
            // The null-conditional makes a missing request, as well as a missing URI, yield null
            // request info.
            var uri = context.RequestContext.HttpRequest?.RequestUri;

            if (uri == null)
            {
                return null;
            }

            return new HttpRequestInfo(uri.ToString(), _serviceName, uri);
        }

        private void ThrowAppropriateException(Exception ex, IRestClientContext context)
        {
            // Get the HttpRequestInfo (api call info i.e endpoint, api name, etc.) before we throw any exception
            HttpRequestInfo requestInfo = MakeRequestInfo(context);

            // An exception matching several cases goes to the first one listed, so
            // OAuthTokenInvalidException, which is passed on as an HttpResponseException, must
            // stay above the HttpResponseException case.
            switch (ex)
            {
                case OAuthTokenInvalidException invalidTokenException:
                    ThrowAppropriateExceptionForInvalidTokenException(invalidTokenException, requestInfo);
                    break;
                case TimeoutException timeoutException:
                    ThrowAppropriateExceptionForTimeoutException(timeoutException, requestInfo);
                    break;
                case HttpResponseException httpResponseException:
                    ThrowAppropriateExceptionForHttpResponseException(httpResponseException, requestInfo);
                    break;
                case HttpRequestException httpRequestException:
                    ThrowAppropriateExceptionForHttpRequestException(httpRequestException, requestInfo);
                    break;
                case RetryAfterBrokenCircuitException retryAfterBrokenCircuitException:
                    ThrowAppropriateExceptionForRetryAfterException(retryAfterBrokenCircuitException, requestInfo);
                    break;
                case BrokenCircuitException brokenCircuitException:
                    ThrowAppropriateExceptionForBrokenCircuitException(brokenCircuitException);
                    break;
                // A token failure already translated further down is rethrown as a new exception
                // carrying only its message.
                case InvalidTokenExpectedException invalidTokenExpectedException:
                    ThrowAppropriateExceptionForInvalidTokenException(invalidTokenExpectedException.Message);
                    break;
                default:
                    // we rely on the caller to throw the exception in this scenario
                    break;
            }
        }

        private void ThrowAppropriateExceptionForInvalidTokenException(HttpResponseException ex, HttpRequestInfo requestInfo)
        {
            _logger.LogError(Tags.Sso, "API call returned error as the token sent in the request is either invalid/empty/expired.");
            // Unlike the timeout, request-failure and retry paths, this path and the HTTP response
            // path check requestInfo here instead of falling back to a plain ExpectedException.
            ExceptionUtils.GetNonNullOrThrow(requestInfo, "requestInfo", nameof(ThrowAppropriateExceptionForInvalidTokenException));
            // Stores the response's string form as the payload and records no internal error code.
            var responseInfo = HttpResponseInfo.FromResponseError(ex.Response.StatusCode, ex.Response.ToString(), null);

            throw new InvalidTokenExpectedHttpException(requestInfo, responseInfo, ex, Resources.InvalidTokenExceptionMessage);
        }

        private void ThrowAppropriateExceptionForInvalidTokenException(string messageToDisplay)
        {
            _logger.LogError(Tags.Sso, "API call returned error as the token sent in the request is either invalid/empty/expired. Message = {message}", messageToDisplay);

            throw new InvalidTokenExpectedException(messageToDisplay);
        }

        private void ThrowAppropriateExceptionForTimeoutException(TimeoutException ex, HttpRequestInfo requestInfo)
        {
            // A timeout has no response, so a 504 Gateway Timeout is recorded with the exception
            // type name as its error code.
            var responseInfo = HttpResponseInfo.FromResponseError(HttpStatusCode.GatewayTimeout, null, nameof(TimeoutException));

            ThrowExpectedException(requestInfo, responseInfo, ex);
        }

        private void ThrowAppropriateExceptionForHttpResponseException(HttpResponseException ex, HttpRequestInfo requestInfo)
        {
            ExceptionUtils.GetNonNullOrThrow(requestInfo, "requestInfo", nameof(ThrowAppropriateExceptionForHttpResponseException));
            // The predicate defers to the parser, so HttpExceptionMapper can test each priority
            // code against this specific response.
            Func<string, bool> hasError = code => _exceptionParser.HasMatchingInternalErrorCode(ex, code);
            // The summary becomes the fallback error code when no priority code matches.
            string errorSummary = _exceptionParser.GetErrorSummary(ex);

            throw HttpExceptionMapper.MapToException(hasError, requestInfo, ex, ex.Response.StatusCode, ex.Response.ToString(), errorSummary, _displayFormatter);
        }

        private void ThrowAppropriateExceptionForHttpRequestException(HttpRequestException ex, HttpRequestInfo requestInfo)
        {
            // When the inner exception is not a WebException, the failure is reported as
            // ConnectFailure.
            var statusCode = WebExceptionStatus.ConnectFailure;
            if (ex.InnerException is WebException webException)
            {
                statusCode = webException.Status;
            }

            var responseInfo = HttpResponseInfo.FromRequestError(statusCode);

            ThrowExpectedException(requestInfo, responseInfo, ex);
        }

        private void ThrowAppropriateExceptionForRetryAfterException(RetryAfterBrokenCircuitException ex, HttpRequestInfo requestInfo)
        {
            // Takes the status code from the circuit exception; there is no payload or error code
            // to record.
            var responseInfo = HttpResponseInfo.FromResponseError(ex.StatusCode, null, null);

            ThrowExpectedException(requestInfo, responseInfo, ex);
        }

        /// <summary>
        /// Static because it needs no request info, logger or formatter.
        /// </summary>
        private static void ThrowAppropriateExceptionForBrokenCircuitException(BrokenCircuitException ex)
        {
            // The Circuit Breaker is broken. It means the service has shut down and is no longer responding.
            // Throw an ExpectedException from the original exception and let the caller decide what to do.
            throw new ExpectedException(ex);
        }
    }
}

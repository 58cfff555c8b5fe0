/*
 * Builds one HttpRequestExceptionHandler per call, closing over the display formatter and logger
 * given once at construction, so callers supply only a service name and optionally a response
 * parser. The one-argument overload passes a new DefaultHttpExceptionParser on each call, and
 * every Create returns a new handler.
 */
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Http;

namespace Melvitia.RemoteFileSystem.Forma.Utilities
{
    public sealed class HttpRequestExceptionHandlerFactory : IHttpRequestExceptionHandlerFactory
    {
        private readonly System.Func<string, IHttpResponseExceptionParser, HttpRequestExceptionHandler> _create;

        public HttpRequestExceptionHandlerFactory(IExpectedExceptionDisplayFormatter displayFormatter, ILogger logger)
        {
            _create = (serviceName, exceptionParser) => new HttpRequestExceptionHandler(serviceName, displayFormatter, exceptionParser, logger);
        }

        public HttpRequestExceptionHandler Create(string serviceName, IHttpResponseExceptionParser exceptionParser)
        {
            return _create(serviceName, exceptionParser);
        }

        public HttpRequestExceptionHandler Create(string serviceName)
        {
            return Create(serviceName, new DefaultHttpExceptionParser());
        }
    }
}

using Melvitia.Http;

namespace Melvitia.RemoteFileSystem.Forma.Utilities
{
    /// <summary>Makes the pipeline handler that turns a service's failed calls into the program's exceptions.</summary>
    public interface IHttpRequestExceptionHandlerFactory
    {
        HttpRequestExceptionHandler Create(string serviceName, IHttpResponseExceptionParser exceptionParser);

        /// <summary>A handler that reads the service's errors with the default (JSON:API) parser.</summary>
        HttpRequestExceptionHandler Create(string serviceName);
    }
}

using System;
using System.Net.Http;
using Autodesk.Common.Logging;

namespace Autodesk.HttpClient.Common.Exceptions
{
    internal static class ExceptionLogger
    {
        /// <summary>
        /// Logs a failed service call with its method, address and status.
        /// </summary>
        internal static void LogResponseException(ILogger logger, HttpResponseMessage response, Exception exception)
        {
            logger.Log(LogType.Error, "Request {Method} {Uri} failed with {StatusCode}: {Message}",
                response.RequestMessage?.Method?.Method ?? string.Empty,
                response.RequestMessage?.RequestUri?.ToString() ?? string.Empty,
                (int)response.StatusCode,
                exception.Message);
        }
    }
}

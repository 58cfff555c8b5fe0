/*
 * Per-service settings; a null ExceptionWrapper leaves exceptions from ClientBase unwrapped.
 */
using System;

namespace Autodesk.HttpClient.Common.ServiceConfiguration
{
    public class BaseServiceConfiguration
    {
        public Uri BasePath { get; set; }

        public HttpExceptionWrapper ExceptionWrapper { get; set; }
    }
}

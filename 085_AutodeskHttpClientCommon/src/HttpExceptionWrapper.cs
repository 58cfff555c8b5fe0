using System;
using System.Net.Http;

namespace Autodesk.HttpClient.Common
{
    /// <summary>
    /// Replaces an exception raised for a request with the caller's own exception.
    /// </summary>
    public delegate Exception HttpExceptionWrapper(HttpRequestMessage request, Exception exception);
}

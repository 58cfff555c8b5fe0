using System.Net.Http;
using Autodesk.Http;
using Autodesk.WipDm.Client.Entities;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// A failed response of the WIP service, with the error the service gave in its body (if any).
    /// </summary>
    public class WipDmException : HttpResponseException
    {
        public WipDmException(HttpResponseMessage response, ApiError wipDmError)
            : base(response, wipDmError?.Message ?? $"The WIP service answered {(int)response.StatusCode} {response.StatusCode}.")
        {
            WipDmError = wipDmError;
        }

        public ApiError WipDmError { get; }
    }
}

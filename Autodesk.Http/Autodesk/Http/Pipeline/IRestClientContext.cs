using System.Collections.Generic;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// One call as it passes through the pipeline's handlers: the request, the answer once there is one,
    /// and the properties the caller gave the call.
    /// </summary>
    public interface IRestClientContext
    {
        RestRequestContext RequestContext { get; }

        RestResponseContext ResponseContext { get; }

        IDictionary<string, object> Properties { get; }
    }
}

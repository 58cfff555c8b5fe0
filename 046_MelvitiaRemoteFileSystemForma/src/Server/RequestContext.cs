/*
 * Carries the caller's user id and a request id for outgoing calls; one constructor takes them
 * from an authenticator and execution context, the other accepts them directly.
 */
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Forma.Server;

internal sealed class RequestContext : IRequestContext
{
    public RequestContext(IAuthenticator authenticator, Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext executionContext)
    {
        UserId = authenticator.UserId;
        // The request id is derived from the execution context by RequestIdFormatter.
        RequestId = RequestIdFormatter.GetRequestId(executionContext);
    }

    public RequestContext(string userId, string requestId)
    {
        UserId = userId;
        RequestId = requestId;
    }

    /// <summary> 
    /// Gets the requesting user/principal's id.
    /// </summary>
    public string UserId { get; }

    /// <summary>
    /// Gets the request id.
    /// </summary>
    public string RequestId { get; }
}

/*
 * Carries only a context and an optional request id, with no body and no other fields.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public sealed class RetrieveFileSystemPermissionsRequest : L2FSRequestWithContext
    {
        public RetrieveFileSystemPermissionsRequest( IL2FSContext l2fsContext, string requestId = null)
            : base( l2fsContext, requestId)
        {
        }
    }
}

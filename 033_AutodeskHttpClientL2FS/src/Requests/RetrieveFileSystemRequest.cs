/*
 * Holds just the context and the optional request id for fetching the file system, and adds no
 * fields.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
   public sealed class RetrieveFileSystemRequest: L2FSRequestWithContext
   {
        public RetrieveFileSystemRequest( IL2FSContext l2fsContext , string requestId = null)
           :base(l2fsContext, requestId)
        {
        }
   }
}

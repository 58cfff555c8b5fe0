/*
 * Base types for the requests: L2FSRequest holds an optional request id, and
 * L2FSRequestWithContext adds a context that is required.
 */
namespace Autodesk.HttpClient.L2FS.Requests
{
    public abstract class L2FSRequest : IL2FSRequest
    {
        protected L2FSRequest(string requestId = null)
        {
            this.RequestId   = requestId;
        }

        public string RequestId { get; }
    }

    public abstract class L2FSRequestWithContext : L2FSRequest, IL2FSRequestWithContext
    {
        protected L2FSRequestWithContext( IL2FSContext context, string requestId = null) 
            : base( requestId )
        {
            // Because of this check, every request built on this class has a non-null Context.
            this.Context   = context ?? throw new System.ArgumentNullException(nameof(context));
        }

        public IL2FSContext  Context   { get; }
    }
}

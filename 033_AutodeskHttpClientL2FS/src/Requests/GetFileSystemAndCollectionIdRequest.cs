/*
 * Derives from L2FSRequest rather than L2FSRequestWithContext, so it needs no context. It holds a
 * required item id plus the optional request id.
 */
using System;
using Check = Autodesk.Extensions.Check;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public sealed class GetFileSystemAndCollectionIdRequest : L2FSRequest
    {
        public GetFileSystemAndCollectionIdRequest( string itemId, string requestId = null )
            :base(requestId)
        {
            this.ItemId = itemId ?? throw new System.ArgumentNullException( nameof( itemId ));
        }

        public string ItemId { get; }
    }
}

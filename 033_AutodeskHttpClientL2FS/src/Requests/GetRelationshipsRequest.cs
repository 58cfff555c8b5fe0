/*
 * Collects the item ids for a relationships lookup into one comma-separated string at
 * construction; the collection itself is not kept.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public sealed class GetRelationshipsRequest : L2FSRequestWithContext
    {
        #region Public API
        public GetRelationshipsRequest(IL2FSContext l2fsContext,
                                       IReadOnlyCollection<string>  itemIds,
                                       string      requestId = null)
            :base( l2fsContext, requestId )
        {
            if( itemIds == null )
            { throw new ArgumentNullException( nameof( itemIds ) ); }

            // Example: ["a","b"] gives "a,b" and an empty collection gives "". A null element
            // becomes an empty slot, so ["a",null] gives "a,".
            this.ItemIdListString      = String.Join( ",", itemIds );
        }

        public string  ItemIdListString { get; }
        #endregion Public API
    }
}

/*
 * Joins the ids of the items to fetch into one comma-separated string at construction, and rejects
 * a null collection. The limit of 50 is exposed as a separate public field.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public sealed class RetrieveItemsByIdRequest : L2FSRequestWithContext
    {
        #region Public API
        public RetrieveItemsByIdRequest( IL2FSContext        l2fsContext,
                                         IEnumerable<string> itemIds,
                                         string              requestId = null)
            :base( l2fsContext, requestId )
        {
            if( itemIds == null )
            { throw new ArgumentNullException( nameof( itemIds ) ); }

            // Example: ["x","y","z"] gives "x,y,z". The constructor does not read
            // ItemIdsLimitation, so 60 ids still produce a single string with 60 entries.
            this.ItemIdListString      = string.Join( ",", itemIds );
        }

        public string  ItemIdListString { get; }
        public static readonly int ItemIdsLimitation = 50;
        #endregion Public API
    }
}

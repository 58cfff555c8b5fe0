/*
 * Wraps the relationships to be created and turns them into the request body. Unlike the
 * upload-completion bodies, the serialized relationships form the whole body rather than the value
 * of a key.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public sealed class CreateRelationshipsRequest : L2FSRequestWithContext
    {
        #region Public API
        public CreateRelationshipsRequest(L2FSContext l2fsContext,
                            IEnumerable<Relationship> relationships,
                            string          requestId = null)
            : base( l2fsContext, requestId )
        {
            // Null is rejected here, and this is the only place the property is set, so
            // GetRequestContent always passes a non-null sequence to ToJsonNodeUtil.
            this.Relationships   = relationships ?? throw new System.ArgumentNullException(nameof(relationships));
        }

        internal IEnumerable<Relationship> Relationships { get; }

        internal HttpContent GetRequestContent()
        {
            return new StringContent(ToJsonNodeUtil.RelationshipsToJson(Relationships)
                                                   .ToJsonString(), 
                                     Encoding.UTF8, 
                                     "application/json");
        }
        #endregion Public API
    }
}

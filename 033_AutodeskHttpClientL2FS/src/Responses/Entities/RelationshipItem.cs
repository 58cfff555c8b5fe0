/*
 * Internal wrapper that requires a non-null source and exposes its relationship properties
 * converted to the public RelationshipProperties type.
 */
using Autodesk.Extensions;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    internal sealed class RelationshipItem
    {
        #region Public API
        internal RelationshipItem( JsonDeserialization.Responses.Entities.RelationshipItem src )
        {
            Check.IsNotNull( src, nameof( src ) );

            this.RelationshipProperties  = new RelationshipProperties( src.RelationshipProperties );
        }

        public RelationshipProperties RelationshipProperties { get; }
        #endregion Public API
    }
}

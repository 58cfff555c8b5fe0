/*
 * Copies the nine fields of a deserialized relationship into get-only properties, so the result
 * stays the same if the source object changes later. The source itself is checked for null first.
 * The field values are copied without checks, so any of the strings may be null.
 */
using System;
using Autodesk.Extensions;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public sealed class RelationshipProperties
    {
        #region Public API
        internal RelationshipProperties( JsonDeserialization.Responses.Entities.RelationshipProperties src )
        {
            Check.IsNotNull( src, nameof( src ) );

            this.FromId = src.FromId;
            this.ToId = src.ToId;
            this.Type = src.Type;
            this.HasPathChanged = src.HasPathChanged;
            this.ExtRelationshipId = src.ExtRelationshipId;
            this.FromVersionId = src.FromVersionId;
            this.FromFileId = src.FromFileId;
            this.ToVersionId = src.ToVersionId;
            this.ToFileId = src.ToFileId;
        }

        public string FromId { get; }
        public string ToId { get; }
        public string Type { get; }
        public bool HasPathChanged { get; }
        public string ExtRelationshipId { get; }
        public string FromVersionId { get; }
        public string FromFileId { get; }
        public string ToVersionId { get; }
        public string ToFileId { get; }
        #endregion Public API
    }
}

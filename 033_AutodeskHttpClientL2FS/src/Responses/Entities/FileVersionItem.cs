/*
 * Converts a deserialized file version into a public object. It wraps each of the version's
 * attributes in a new Attribute and computes the composite-design flag from the same attribute
 * list.
 */
using System.Linq;

namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public sealed class FileVersionItem
    {
        internal FileVersionItem( JsonDeserialization.Responses.Entities.FileVersionItem src )
        {
            this.Attributes   = src.Value.Attributes.Select( a => new Attribute( a ) ).ToList();
            this.IsCompositeDesign = JsonDeserialization.Responses.Entities.AttributesExtensions.IsCompositeDesign( src.Value.Attributes );
        }

        #region Public API
        public System.Collections.Generic.ICollection<Attribute> Attributes { get; }
        public bool IsCompositeDesign { get;  }
        #endregion Public API
    }
}

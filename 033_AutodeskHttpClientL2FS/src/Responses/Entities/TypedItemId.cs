/*
 * Pairs an item id with its EntityType. Both are stored as given and are read-only afterwards.
 */
namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public class TypedItemId
    {
        internal TypedItemId( string id, EntityType entityType )
        {
            this.Id = id;
            this.EntityType = entityType;
        }

        #region Public API
        public EntityType EntityType { get; }
        public string Id { get; }
        #endregion Public API
    }
}

/*
 * Holds one id from an item's path. The JSON constructor forwards src.Id to the string
 * constructor, so both constructors set Id the same way.
 */
namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public class PathComponent
    {
        internal PathComponent( JsonDeserialization.Responses.Entities.PathComponent src ) : this( src.Id )
        { }
        internal PathComponent( string id )
        {
            this.Id = id;
        }

        #region Public API
        public string Id { get; }
        #endregion Public API
    }
}

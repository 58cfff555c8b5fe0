/*
 * Holds a version's id and number, built either from a deserialized version component or from the
 * two values directly. Both constructors copy the values without checks.
 */
namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public class VersionComponent
    {
        internal VersionComponent( JsonDeserialization.Responses.Entities.VersionComponent src )
        {
            this.Id   = src.Id;
            this.Number   = src.Number;
        }

        internal VersionComponent( string id, int versionNumber )
        {
            this.Id = id;
            this.Number   = versionNumber;
        }

        #region Public API
        public int     Number { get; }
        public string  Id     { get; }
        #endregion Public API
    }
}

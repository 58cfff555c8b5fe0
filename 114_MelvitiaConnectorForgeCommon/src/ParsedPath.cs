using Autodesk.Common.IO;

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// Represents a relative path that has been split
    /// between its topmost part and the rest of the path.
    /// Ex: "one/two/three": TopLevelFolder:"one", RemainingPath:"two/three"
    /// </summary>
    /// <note>Path class is for Windows/Mac paths.
    /// It changes / into \ in certain cases. Can't use System.IO.Path (not supported in the connectors anyway).
    /// Need a generic path class that does nothing except separate these top-level folders.
    /// </note>
    public class ParsedPath
    {
        /// <summary>
        /// The top-level folder in <seealso cref="RemainingPath"/>.
        /// </summary>
        public RelativePath TopLevelFolder { get; set; }

        /// <summary>
        /// The rest of the <see cref="TopLevelFolder"/> path.
        /// </summary>
        public RelativePath RemainingPath { get; set; }
    }
}

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// Path helpers for the drive's relative paths, which may use '\' or '/' on any platform.
    /// </summary>
    internal static class PathUtil
    {
        /// <summary>
        /// The part before the last separator: "a\b\c.f3d" gives "a\b", "c.f3d" gives "", and a null
        /// path gives null.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            if (path == null)
            {
                return null;
            }

            var index = path.LastIndexOfAny(new[] { '\\', '/' });
            return index < 0 ? string.Empty : path.Substring(0, index);
        }
    }
}

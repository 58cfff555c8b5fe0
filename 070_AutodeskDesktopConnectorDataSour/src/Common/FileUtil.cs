using System.IO;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>File checks of the disk data sources.</summary>
    internal static class FileUtil
    {
        /// <summary>Whether the path names an existing file (not a folder); false for an empty path.</summary>
        public static bool FileExists(string path) => !string.IsNullOrEmpty(path) && File.Exists(path);
    }
}

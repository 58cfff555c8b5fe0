using System.Globalization;
using System.IO;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.CreateFolder
{
    /// <summary>Creates new folders the way the shell names them.</summary>
    internal static class Utilities
    {
        /// <summary>
        /// Creates "&lt;name&gt;" in the parent folder, or "&lt;name&gt; (2)", "&lt;name&gt; (3)" … when the
        /// name is taken; null when the parent folder does not exist.
        /// </summary>
        internal static DirectoryInfo CreateNewFolder(string parentFolderPath, string name)
        {
            if (string.IsNullOrEmpty(parentFolderPath) || !Directory.Exists(parentFolderPath))
            {
                return null;
            }

            var candidate = Path.Combine(parentFolderPath, name);
            for (var number = 2; Directory.Exists(candidate) || File.Exists(candidate); number++)
            {
                candidate = Path.Combine(parentFolderPath, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", name, number));
            }

            return Directory.CreateDirectory(candidate);
        }
    }
}

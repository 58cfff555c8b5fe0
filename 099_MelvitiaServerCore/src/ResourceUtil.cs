/*
 * Builds localized path-length messages from resource format strings, filling in the configured
 * maximum path length. It also returns icon paths under the assembly's Resources folder.
 */
using System.Globalization;
using Autodesk.Common.IO;
using Directory = Autodesk.Common.IO.Directory;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Server.Core
{
    internal static class ResourceUtil
    {
        static int MaxPathLength => ConfigurationSettings.MaxPathLength;

        public static string GetPathTooLongMessage()
        {
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.PathTooLongFormatString, MaxPathLength);
        }


        public static string GetPathTooLongDuringDownloadMessage()
        {
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.PathTooLongForDownloadFormatString, MaxPathLength);
        }

        public static string GetPathTooLongToolTip(string path)
        {
            var pathLength = path.Length;
            // Example: a 300-character path with a limit of 260 fills the format with 300 and 260.
            // path must not be null.
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.PathTooLongTooltipFormatString, pathLength, MaxPathLength);
        }

        public static string FileWithIssueIconPath()
        {
            // The relative path is joined to the assembly directory, so the icon has to sit in a
            // Resources subfolder beside the assembly.
            return System.IO.Path.Combine(Directory.AssemblyDirectory, @"Resources\FileWithIssue.ico");
        }

        public static string FolderWithIssueIconPath()
        {
            return System.IO.Path.Combine(Directory.AssemblyDirectory, @"Resources\FolderWithIssue.ico");
        }
    }
}

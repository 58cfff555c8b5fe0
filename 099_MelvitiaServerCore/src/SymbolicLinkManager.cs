using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.Utils;
using Melvitia.Common.Utilities;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Manages the creation and cleanup of the symbolic links directory for this Data Source Host.
    /// </summary>
    internal static class SymbolicLinkManager
    {
        static SymbolicLinkManager()
        {
            // Each process gets its own GUID-named folder under the configured directory, so
            // cleanup only touches this host's links.
            var symbolicLinkRoot = Path.GetFullPath(Path.Combine(Environment.ExpandEnvironmentVariables(ConfigurationSettings.SymbolicLinkDirectory), Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture)));
            SymbolicLinkLocation = symbolicLinkRoot;
        }

        public static string SymbolicLinkLocation { get; }

        /// <summary>
        /// Creates a temporary folder to store the folder that is used to store symbolic links.
        /// This will allow a user to obtain icennails and previews for folders in the hub.  Because
        /// the DS host is a service and this folder is stored under HKLM, cleanup will need to
        /// happen explicitly.
        /// </summary>
        /// <returns>The full path of the data store</returns>
        public static string CreateJunctionPoint(string name, string diskPath, ILogger logger)
        {
            if (!Directory.Exists(SymbolicLinkLocation))
            {
                Directory.CreateDirectory(SymbolicLinkLocation);
            }

            // Make folder hidden.
            DirectoryInfo attributes = new DirectoryInfo(SymbolicLinkLocation);
            // Hidden and System are reapplied on every call, so the attributes are restored if
            // someone cleared them.
            attributes.Attributes |= FileAttributes.Hidden | FileAttributes.System;

            // Create named folder
            var folderName = Path.GetFullPath(Path.Combine(SymbolicLinkLocation, name));
            // The named folder must exist before it is turned into a junction that points at
            // diskPath.
            Directory.CreateDirectory(folderName);

            // Create junction point
            try
            {
                Autodesk.Common.IO.JunctionPoint.Create(folderName, diskPath);
            }
            catch (IOException ex)
            {
                // A junction failure is only logged; the folder path is still returned, but
                // thumbnails for it will not work.
                logger?.Log(LogType.Error, Tags.ShellNamespace.With(Tags.DataSourceHost), ex, "Unable to create junction point at {FolderName}.  Disk thumbnails will not work.", folderName);
            }

            return folderName;
        }

        /// <summary>
        /// Cleanup the symolink files for the current DS host
        /// </summary>
        /// <param name="logger">the current logger</param>
        [SuppressMessage("Style", "IDE0060", Justification = "Removing logger would be a breaking change.")]
        public static void Cleanup(ILogger logger)
        {
            // The logger is passed through for per-folder errors, while the final delete logs to
            // the shared logger.
            CleanupDirectory(SymbolicLinkLocation, logger);
        }

        static void CleanupDirectory(string directory, ILogger logger)
        {
            if (Directory.Exists(directory))
            {
                foreach (string folder in Directory.GetDirectories(directory))
                {
                    try
                    {
                        // The junction is removed before the folder, so the delete does not reach
                        // into the target directory.
                        Autodesk.Common.IO.JunctionPoint.Delete(folder);
                        Directory.Delete(folder);
                    }
                    catch (IOException ex)
                    {
                        logger?.Log(LogType.Error, Tags.ShellNamespace.With(Tags.DataSourceHost), ex, "Unable to delete junction point at {FolderName}.", folder);
                    }
                }
            }

            // Delete
            Autodesk.Common.IO.Directory.DeleteDirectoryWithReadOnlyFiles(directory, true, Logging.Logger);
        }
    }
}

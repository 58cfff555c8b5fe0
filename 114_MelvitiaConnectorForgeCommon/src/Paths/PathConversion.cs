namespace Melvitia.Connector.Forge.Common.Paths
{
    using Autodesk.Common.Exceptions;
    using Autodesk.Extensions;
    using Autodesk.WipDm.Client;
    using Autodesk.WipDm.Client.Entities;
    using Melvitia.Connector.Forge.Common.Connections;
    using Melvitia.Connector.Forge.Common.Exceptions;
    using System;
    using System.Collections.Generic;
    using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// The grammar and order of conversions from one path to another.
    /// </summary>
    /// <remarks>
    /// Convert from E2Name to Unix (S1Name) (when getting new cached data from S1): E2Name -> GUPath -> UnixPath -> RelativePath
    /// Convert from Unix (S1Name) to E2Name expected by Fusion: RelativePath -> UnixPath -> GUPath -> E2Name
    /// </remarks>
    public static class PathConversion
    {
        /// <summary>
        /// Converts the path like "12902LAE-1/FILES/FOLDER/FILE.TXT" to full windows path "Project/FILES/FOLDER/FILE.TXT".
        /// </summary>
        /// <param name="path">The path to the resource object.</param>
        /// <param name="projectNameManager">Class that manages project names</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation.</param>
        /// <returns>E2 path.</returns>
        internal static string ConvertProjectPathToWindows(PathRelativeToWipProject path, IProjectNameManager projectNameManager, CancellationToken cancellationToken)
        {
            // Example: "FILES/FOLDER/FILE.TXT" becomes "FILES\FOLDER\FILE.TXT", with any leading
            // separator removed so Path.Combine does not drop the title.
            var replaceUrnRelativePathWithWindowStyle = path.RelativePath.Replace('/', '\\').TrimStart('\\');
            var projectTitle = projectNameManager.GetProjectTitleFromUrn(path.ProjectUrn, cancellationToken);
            // A project whose title cannot be resolved raises an exception instead of giving a
            // path without a title.
            ExceptionUtils.GetNonNullOrThrow(projectTitle, nameof(projectTitle), nameof(ConvertProjectPathToWindows));

            // An empty relative path gives the project title alone, which is the project root.
            return Path.Combine(projectTitle, replaceUrnRelativePathWithWindowStyle);
        }

        /// <summary>
        /// Convert from a path which begins with WIP project like /12902LAE-1/FILES/FOLDER/FILE.TXT into a Windows Path such as 12902LAE-1\FILES\FOLDER\FILE.TXT.
        /// </summary>
        /// <param name="path">The S1 path.</param>
        /// <param name="projectNameManager">Class that manages project names</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation.</param>
        /// <returns>Windows path if the units are the same, else empty string.</returns>
        internal static string ConvertFullPathToWindows(string path, IProjectNameManager projectNameManager, CancellationToken cancellationToken)
        {
            if (projectNameManager is null)
            {
                throw new ArgumentNullException(nameof(projectNameManager));
            }

            // Removing the trailing foward slashes which indicates the root folder.
            var splitPath = path.Trim('/').Split('/');
            // A single segment is only the project itself, so it gets no Windows path; "/P/" also
            // trims to one segment.
            if (splitPath.Length == 1)
            {
                return string.Empty;
            }

            var replaceProjectPathWithTitle = projectNameManager.ReplaceProjectPathWithTitle(path, cancellationToken);
            return replaceProjectPathWithTitle.Replace('/', '\\').TrimStart('\\');
        }

        /// <summary>
        /// Convert from a full project path such as project_title\FILES (Title\virtual_path) to Urn\FILES (Urn\virtual_path). e.g. A1D5GFY8GA7B\FILES.
        /// </summary>
        /// <param name="path">The windows file path.</param>
        /// <param name="projectNameManager">Class that manages project names</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation.</param>
        /// <returns>PathRelativeToWipProject if successful, null if the provite WP Project URN is not found.</returns>
        internal static PathRelativeToWipProject ConvertPathToUnix(this string path, IProjectNameManager projectNameManager, CancellationToken cancellationToken)
        {
            if (projectNameManager is null)
            {
                throw new ArgumentNullException(nameof(projectNameManager));
            }

            var relativePath = path;
            // Backslashes become slashes and the leading separator is dropped, so "\P\FILES" and
            // "P/FILES" parse the same way.
            relativePath = relativePath.Replace('\\', '/').TrimStart('/');

            string projectUrn = null;

            var relativePathParsing = string.Empty;

            int firstForwardSlash = relativePath.IndexOf('/');
            // A value of 0 cannot occur after trimming; -1 means the whole string is the project
            // segment.
            if (firstForwardSlash > 0)
            {
                // for eg: A-0000001-BLAH/FILES/A-0000002-ASM/parts/part1.ipt
                var projectTitleOrUrn = relativePath.Substring(0, firstForwardSlash);

                projectUrn = projectNameManager.GetProjectUrnFromTitleIfExists(projectTitleOrUrn, cancellationToken);

                // Drops the project segment and its slash: "P/FILES/a.txt" becomes "FILES/a.txt".
                relativePathParsing = relativePath.Remove(0, firstForwardSlash + 1);
            }
            else
            {
                // this is a root path; for eg: A-0000001-BLAH/FILES
                projectUrn = projectNameManager.GetProjectUrnFromTitleIfExists(relativePath, cancellationToken);
            }

            // Null means the first segment matched no known project; the root path has an empty
            // relative path.
            return projectUrn == null ? null : new PathRelativeToWipProject(projectUrn, relativePathParsing);
        }

        /// <summary>
        /// Parses a WIP storage URN into a dictionary containing its bucketId and objectId.
        /// </summary>
        /// <param name="storageUrn">The WIP storage URN</param>
        /// <returns>The dictionary.</returns>
        internal static Dictionary<string, string> ParseStorageUrn(string storageUrn)
        {
            // Exactly five pieces are required, split on both ':' and '/'; the fourth and fifth
            // are taken as bucket and object ids.
            var splitStorage = storageUrn.Split(new[] { ':', '/' });
            if (splitStorage.Length != 5)
            {
                throw new ForgeCommonException("Invalid storage location");
            }

            return new Dictionary<string, string>(StringComparer.Ordinal)
            {
                { "bucketId", splitStorage[3] },
                { "objectId", splitStorage[4] },
            };
        }

        /// <summary>
        /// Gets the local path string by folder urn.
        /// </summary>
        /// <param name="executionContext">The execution context of the request.</param>
        /// <param name="wipConn">The wip connection.</param>
        /// <param name="folderUrn">The folder urn.</param>
        /// <param name="projectNameManager">Class that manages project names</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation.</param>
        /// <returns>The local path.</returns>
        internal static string GetPathByFolderUrn(ExecutionContext executionContext, IWipConnection wipConn, Urn folderUrn, IProjectNameManager projectNameManager, CancellationToken cancellationToken)
        {
            var folder = wipConn.GetFolder(folderUrn, executionContext?.GetRequestId(), cancellationToken);

            return ConvertFullPathToWindows(folder.Path, projectNameManager, cancellationToken);
        }

        public static bool ContainsInvalidFileNameCharacters(this string path)
        {
            // A null path counts as having no invalid characters.
            return path != null && path.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }
    }
}

/*
 * Lists the source folders from a starting folder down to a selection node's parent, ending with
 * the parent itself. The start is the source root when the parent lies under it, and otherwise the
 * parent's own path root. An empty array comes back when the parent or root is null, or when the
 * parent equals either start.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal static class UploadNodeUtilities
    {
        public static IEnumerable<FolderPath> GetIntermediateFolders(
            this ISelectUploadNode selectUploadNode,
            FolderPath sourceRoot)
        {
            FolderPath? parent = selectUploadNode.OriginParentPath;
            if (parent == null || sourceRoot == null)
            {
                return Array.Empty<FolderPath>();
            }

            // Parent is the root.
            if (parent.Equals(sourceRoot))
            {
                return Array.Empty<FolderPath>();
            }

            FolderPath parentRoot = parent.GetPathRoot();
            FolderPath startingFolderPath = Directory.IsDescendentOf((string)parent, (string)sourceRoot) ? sourceRoot : parentRoot;
            if (parent.Equals(startingFolderPath))
            {
                return Array.Empty<FolderPath>();
            }

            IEnumerable<FolderPath> intermediateFolderPaths = startingFolderPath.GetIntermediateFolderPaths(parent);

            // The parent is appended after the intermediate paths, and the result is copied into a
            // list once.
            return new List<FolderPath>(intermediateFolderPaths.Append(parent));
        }
    }
}

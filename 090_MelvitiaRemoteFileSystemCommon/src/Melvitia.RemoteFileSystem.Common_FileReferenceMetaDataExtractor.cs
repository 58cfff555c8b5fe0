/*
 * Builds the reference metadata for one local parent-to-child file edge as a list of key-value
 * pairs, wrapped in a FileReferenceMeta. The list records whether the reference path has changed,
 * overlay versus attachment, the reference id, the child path and parent folder relative to the
 * workspace when they can be computed, and whether the edge is a drawing relationship. To find a
 * path change, each stored path is resolved against the parent's folder and compared with the
 * child's actual path. A stored path that cannot be resolved counts as changed.
 */
using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Represents reference meta-data.
    /// </summary>
    internal sealed class FileReferenceMeta : Contracts.IFileReferenceMeta
    {
        /// <summary>
        /// Creates a new <see cref="FileReferenceMeta"/> with the given <paramref name="metadata"/> values.
        /// </summary>
        /// <param name="metadata"></param>
        public FileReferenceMeta(IEnumerable<KeyValuePair<string, object>> metadata)
        {
            // A null metadata sequence is rejected here, so Metadata is never null.
            Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
        }

        /// <inheritdoc/>
        public IEnumerable<KeyValuePair<string, object>> Metadata { get; }
    }

    /// <summary>
    /// A extractor implementation for <see cref="FileReferenceMeta"/>.
    /// </summary>
    public sealed class FileReferenceMetaDataExtractor : Contracts.IFileReferenceMetaDataExtractor
    {
        /// <summary>
        /// Parent extensions that can form a drawing relationship. They are matched
        /// case-insensitively.
        /// </summary>
        private static readonly IEnumerable<string> parentDrawingRelationshipExts = [".idw", ".dwg", ".drw", ".slddrw"];

        /// <summary>
        /// Child extensions that count as drawing references when the parent is a .dwg file. Other
        /// parent drawing types accept any child.
        /// </summary>
        private static readonly IEnumerable<string> dwgDrawingChildRelationshipExts = [".iam", ".ipt", ".ipn"];

        /// <inheritdoc />
        public Contracts.IFileReferenceMeta ExtractReferenceMetadata(Melvitia.Common.Contracts.Interfaces.ILocalFileEdge edge, string workspacePath)
        {
            // For example, parent "a.DWG" with child "b.ipt" gives true, and "a.dwg" with "b.dwg"
            // gives false. Parent "a.idw" gives true for any child. A parent with no extension
            // gives false.
            bool IsDrawingRelationship(string parentFileName, string childFileName)
            {
                bool isDrawingRelationship = false;
                var parentExt = System.IO.Path.GetExtension(parentFileName);

                if (string.IsNullOrEmpty(parentExt))
                {
                    return isDrawingRelationship;
                }

                // The null fallback keeps the Contains check below from seeing a null child
                // extension.
                var childExt = System.IO.Path.GetExtension(childFileName) ?? string.Empty;

                if (parentDrawingRelationshipExts.Contains(parentExt, StringComparer.OrdinalIgnoreCase))
                {
                    if (parentExt.Equals(".dwg", StringComparison.OrdinalIgnoreCase))
                    {
                        if (dwgDrawingChildRelationshipExts.Contains(childExt, StringComparer.OrdinalIgnoreCase))
                        {
                            isDrawingRelationship = true; // Any one of they child extension types
                        }
                    }
                    else
                    {
                        isDrawingRelationship = true; // ".idw", ".drw", "slddrw" children = any file extension
                    }
                }

                return isDrawingRelationship;
            }

            // Only an "IsOverlay" property whose first value parses as true gives "overlay". A
            // missing value or one that cannot be parsed gives "attachment".
            var nestedType = ParseIsOverlay(edge) ? "overlay" : "attachment";
            var hasPathChanged = HasPathChanged(edge.Parent.Path, edge.Child.Path, edge.StoredPaths);

            var kvps = new List<KeyValuePair<string, object>>
            {
                new ("hasPathChanged", hasPathChanged),
                new ("nestedType", nestedType),
                new (Contracts.FileReferenceMetaDataConstants.ReferenceIdProp, edge.ReferenceId),
            };

            // If the path changed P&P/"update paths" will need to use this to fix up the project reference.
            var childPath = edge.Child.Path;
            // When no relative path comes back, the "checkedInChildPath" key is left out rather
            // than stored as null.
            var childRelativeCheckedInPath = Directory.TryGetRelativePathFromFullPath(workspacePath, childPath, null, 256);
            if (childRelativeCheckedInPath is not null)
            {
                kvps.Add(new("checkedInChildPath", childRelativeCheckedInPath));
            }

            // If the path changed P&P/"update paths" will need to use this to fix up the folder reference with the corresponding file.
            var parentPath = edge.Parent.Path;
            // The relative path is taken for the parent's containing folder, not for the parent
            // file itself.
            var folderPath = System.IO.Path.GetDirectoryName(parentPath);
            var folderRelativeCheckedInPath = Directory.TryGetRelativePathFromFullPath(workspacePath, folderPath, null, 256);
            if (folderRelativeCheckedInPath is not null)
            {
                kvps.Add(new("checkedInParentFolder", folderRelativeCheckedInPath));
            }

            var parentFilename = System.IO.Path.GetFileName(parentPath);
            var childFilename = System.IO.Path.GetFileName(childPath);
            var isDrawingRelationship = IsDrawingRelationship(parentFilename, childFilename);
            kvps.Add(new(Contracts.FileReferenceMetaDataConstants.IsDrawingReferenceProp, isDrawingRelationship));

            // The pairs keep the order in which they were added.
            return new FileReferenceMeta(kvps);
        }

        /// <summary>
        /// If any one stored path fails to resolve to the child, the reference counts as changed.
        /// An edge with no stored paths also counts as changed.
        /// </summary>
        private static bool HasPathChanged(FilePath parentFullPath, FilePath refFullPath, IEnumerable<string> storedPaths)
        {
            // Case: Inventor references (ILinkableFileEdge)
            if (!storedPaths.Any())
            {
                return true;
            }

            return storedPaths.Any(storedPath => HasPathChanged(parentFullPath, refFullPath, storedPath));
        }

        private static bool HasPathChanged(FilePath parentFullPath, FilePath refFullPath, string refStoredPath)
        {
            // An absolute stored path is not checked against the child and is always reported as
            // changed.
            if (System.IO.Path.IsPathRooted(refStoredPath))
            {
                return true;
            }

            // Normalize drive path separator to appropriate value
            var parentFolderPath = new FilePath(NormalizePath(parentFullPath));
            var refFilePath = new FilePath(NormalizePath(refFullPath));
            var relativeReferencePath = new RelativePath(NormalizePath(refStoredPath));

            // Relative stored paths are resolved from the folder that contains the parent file.
            var rootedFolderPath = new FolderPath(System.IO.Path.GetDirectoryName(parentFolderPath));

            // A path with too many ".." steps would climb above the drive root. It is reported as
            // changed rather than resolved.
            if (!CanSupportPathsForReference(rootedFolderPath, relativeReferencePath))
            {
                return true;
            }

            var referencePath = new FilePath(System.IO.Path.Combine(rootedFolderPath, relativeReferencePath));
            try
            {
                // GetFullPath collapses ".." segments, so the combined path can be compared with
                // the child's normalized full path.
                var file = new FilePath(System.IO.Path.GetFullPath(referencePath));
                return !refFilePath.Equals(file);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is System.Security.SecurityException || ex is System.IO.PathTooLongException)
            {
                // If we can't resolve the relative path, assume the path has changed
                return true;
            }
        }

        /// <summary>
        /// Converts alternate separators to the platform separator, so that splitting and
        /// comparisons see one separator style.
        /// </summary>
        private static string NormalizePath(string path) => path.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);

        private static bool CanSupportPathsForReference(FolderPath rootedFolderPath, RelativePath relativeFilePath)
        {
            var folderPath = new FolderPath(NormalizePath(rootedFolderPath));
            var filePath = new RelativePath(NormalizePath(relativeFilePath));

            // On a Windows folder such as "C:\Work\A\B", the root "C:\" trims to "C:". A path with
            // no root gives an empty string and is rejected.
            var pathRoot = System.IO.Path.GetPathRoot(folderPath).Trim(System.IO.Path.DirectorySeparatorChar);

            if (string.IsNullOrWhiteSpace(pathRoot))
            {
                return false;
            }

            // Only leading ".." segments are counted. A ".." that appears after a normal segment
            // stops the count.
            var referencePathSegments = filePath.Value.Split(System.IO.Path.DirectorySeparatorChar);

            int numRelativeSegments = 0;
            for (int i = 0; i < referencePathSegments.Count(); i++)
            {
                if (!referencePathSegments[i].Equals(".."))
                {
                    break;
                }

                numRelativeSegments++;
            }

            // A path with no leading ".." stays at or below the parent folder, so it is always
            // supported.
            if (numRelativeSegments == 0)
            {
                return true;
            }

            var numRootSegments = pathRoot.Split(System.IO.Path.DirectorySeparatorChar).Count();
            var numFolderSegments = folderPath.Value.Trim(System.IO.Path.DirectorySeparatorChar).Split(System.IO.Path.DirectorySeparatorChar).Count();

            // For example, "C:\Work\A\B" has 4 segments and a root of 1, which leaves 3 levels.
            // "..\..\x.ipt" uses 2 of them and passes, while four ".." steps would fail.
            var droppedSegments = numFolderSegments - numRootSegments;

            return droppedSegments >= numRelativeSegments;
        }

        /// <summary>
        /// The non-short-circuit "&amp;" is harmless here, because a failed TryParse leaves
        /// parsedValue false.
        /// </summary>
        private static bool ParseIsOverlay(Melvitia.Common.Contracts.Interfaces.ILocalFileEdge edge) => bool.TryParse(edge.GetProperty("IsOverlay").FirstOrDefault(), out var parsedValue) & parsedValue;
    }
}

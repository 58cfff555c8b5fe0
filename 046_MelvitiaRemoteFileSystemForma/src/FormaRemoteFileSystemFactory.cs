/*
 * Builds the Forma-specific objects behind referenced files and folders.
 * CreateReferencedRemoteFile wraps a remote file with its reference id and check-in path metadata
 * in a private class. CreateReferencedItemInfoResult later casts the reference back to that class
 * to decide whether the item conforms with its checked-in path, so it expects references made by
 * this factory. CreateRemoteFolder builds a folder object directly from path strings.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    using System;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.FileSystem.Common.Contracts.Currency;
    using Melvitia.RemoteFileSystem.Contracts;
    using Autodesk.Common.IO;
    using Melvitia.Common.Contracts.FileSystem.Common;

    /// <summary>
    /// Factory that handles the construction of Forma RemoteFileSystemModels.
    /// </summary>
    public sealed class FormaRemoteFileSystemFactory : IRemoteFileSystemFactory, IFormaFactory
    {
        /// <inheritdoc/>
        public IReferencedRemoteFile CreateReferencedRemoteFile(IRemoteFile item, string referenceId, string? checkedInChildPath, string? checkedInParentFolder, bool? hasPathChanged)
        {
            return new ReferencedRemoteFileWithMetadata(item, referenceId, checkedInChildPath, checkedInParentFolder, hasPathChanged);
        }

        /// <inheritdoc />
        public IReferencedItemInfoResult CreateReferencedItemInfoResult(IReferencedRemoteFile referencedRemoteFile, RelativePath parentRelativePath, RelativePath relativePath, IFileSystemObjectInformation itemInfo)
        {
            var conformsWithCheckInPath = true;
            // With no relative path, the item counts as conforming.
            if (relativePath != null)
            {
                // This cast throws InvalidCastException if the reference did not come from
                // CreateReferencedRemoteFile.
                var rf = (ReferencedRemoteFileWithMetadata)referencedRemoteFile;
               
                // Example: HasPathChanged is false, the stored child path equals relativePath
                // ignoring case, and the stored parent folder equals the parent of
                // parentRelativePath; this gives false. A null HasPathChanged, an empty stored
                // value or any mismatch gives true.
                conformsWithCheckInPath = PathChangesCheckedIn(rf) ||
                                          PathIsTheSameAsCheckedIn(rf, relativePath) ||
                                          ParentFolderIsTheSameAsCheckedInParentFolder(rf, parentRelativePath);
            }

            return new ReferencedItemInfoResult(itemInfo, referencedRemoteFile.ReferenceId, conformsWithCheckInPath);
        }

        private static bool PathChangesCheckedIn(ReferencedRemoteFileWithMetadata referencedRemoteFileWithMetadata)
        {
            // An unknown path-change state counts as true.
            return referencedRemoteFileWithMetadata.HasPathChanged ?? true;
        }

        private static bool ParentFolderIsTheSameAsCheckedInParentFolder(ReferencedRemoteFileWithMetadata referencedRemoteFileWithMetadata, RelativePath parentRelativePath)
        {
            // The comparison uses the folder one level above parentRelativePath, not
            // parentRelativePath itself.
            var relativePathParentFolder = parentRelativePath.GetParentFolder();
            if (!String.IsNullOrEmpty(referencedRemoteFileWithMetadata.CheckInParentFolder))
            {
                // Returns true when the stored parent folder differs ignoring case, and false when
                // it matches.
                return referencedRemoteFileWithMetadata.CheckInParentFolder?.Equals(relativePathParentFolder.Value, StringComparison.OrdinalIgnoreCase) == false;
            }

            // No stored parent folder gives true.
            return true;
        }

        private static bool PathIsTheSameAsCheckedIn(ReferencedRemoteFileWithMetadata referencedRemoteFileWithMetadata, RelativePath relativePath)
        {
            if (!String.IsNullOrEmpty(referencedRemoteFileWithMetadata.CheckedInChildPath))
            {
                // Returns true when the stored child path differs from relativePath ignoring case.
                return referencedRemoteFileWithMetadata.CheckedInChildPath?.Equals(relativePath.Value, StringComparison.OrdinalIgnoreCase) == false;
            }

            return true;
        }
        
        public IRemoteFolder CreateRemoteFolder(string? rootFolderPath, string parentFolderPath, string folderPath, string folderName)
        {
            var now = DateTimeOffset.Now;
            // Both timestamps take the same now value, and both ids wrap the path strings with an
            // empty second component.
            return new RemoteFolder(new FileSystemId(new SyncObjectId(parentFolderPath), string.Empty), new FileSystemId(new SyncObjectId(folderPath), string.Empty), new FileSystemName(folderName), now, now, false, RemoteFileCapabilities.All, null, null, null);
        }

        private sealed class ReferencedRemoteFileWithMetadata : IReferencedRemoteFile
        {
            public ReferencedRemoteFileWithMetadata(IRemoteFile item, string referenceId, string? checkedInChildPath, string? checkedInParentFolder, bool? hasPathChanged)
            {
                Item = item;
                // A null reference id is rejected here; the other metadata may be null.
                ReferenceId = referenceId ?? throw new ArgumentNullException(nameof(referenceId));
                CheckedInChildPath = checkedInChildPath;
                CheckInParentFolder = checkedInParentFolder;
                HasPathChanged = hasPathChanged;
            }

            public IRemoteFile Item { get; }

            public string ReferenceId { get; }

            /// <summary>
            /// Reading this property always throws NotSupportedException.
            /// </summary>
            public bool NeedsFixing => throw new NotSupportedException("NeedsFixing should not be accessed on ReferencedRemoteFileWithMetadata. It is determined differently for ACC Docs.");

            public string? CheckedInChildPath { get; }
            public string? CheckInParentFolder { get; }
            public bool? HasPathChanged { get; }
        }
    }
}

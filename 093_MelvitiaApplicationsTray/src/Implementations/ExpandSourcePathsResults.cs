/*
 * Holds the outcome of expanding source paths: the raw expansion, the file paths that survived
 * name filtering, and whether any surviving file has a reference-supported extension. CopyService
 * creates it, hands it out through the interface, and casts it back when copying.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Represents the result of IExpandSourcePathsAndCheckReferenceSupportedFiles method.
    /// </summary>
    internal sealed class ExpandSourcePathsResults : IExpandSourcePathsResult
    {
        public ExpandSourcePathsResults(IExpandSourceFoldersResult expandSourceFolderResult,
                                        IEnumerable<FilePath> validSourceFilePaths,
                                        bool containsReferenceSupportedFiles)
        {
            // Both collections are required. A null expansion result or file sequence throws here
            // instead of failing later during the copy.
            ExpandSourceFoldersResult = expandSourceFolderResult ?? throw new ArgumentNullException(nameof(expandSourceFolderResult));
            ValidSourceFilePaths = validSourceFilePaths ?? throw new ArgumentNullException(nameof(validSourceFilePaths));
            ContainsReferenceSupportedFiles = containsReferenceSupportedFiles;
        }

        public IExpandSourceFoldersResult ExpandSourceFoldersResult { get; }

        /// <summary>
        /// May be a deferred query, so enumerating it can re-run filtering work each time.
        /// </summary>
        public IEnumerable<FilePath> ValidSourceFilePaths { get; }

        /// <summary>
        /// Computed once before construction and not updated if the underlying files change.
        /// </summary>
        public bool ContainsReferenceSupportedFiles { get; }
    }
}

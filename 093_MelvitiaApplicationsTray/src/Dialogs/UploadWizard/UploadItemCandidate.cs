using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// A file or folder the upload wizard may upload, with the files that reference it; a new
    /// candidate is included.
    /// </summary>
    internal sealed class UploadItemCandidate : IUploadItemCandidate
    {
        public UploadItemCandidate(IFileSystemItem fileSystemItem, IEnumerable<FilePath> referencingParentsPaths,
            ReferenceStatus referenceStatus, bool isSupportedFileType)
        {
            FileSystemItem = fileSystemItem ?? throw new ArgumentNullException(nameof(fileSystemItem));
            ReferencingParentsPaths = referencingParentsPaths?.ToList() ?? throw new ArgumentNullException(nameof(referencingParentsPaths));
            ReferenceStatus = referenceStatus;
            IsSupportedFileType = isSupportedFileType;
            IsIncluded = true;
        }

        public IFileSystemItem FileSystemItem { get; }

        public ReferenceStatus ReferenceStatus { get; set; }

        public bool IsIncluded { get; set; }

        public bool IsSupportedFileType { get; }

        public IEnumerable<FilePath> ReferencingParentsPaths { get; }
    }
}

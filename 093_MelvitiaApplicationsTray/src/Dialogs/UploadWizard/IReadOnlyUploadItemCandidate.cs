/*
 * Read-only view of one upload candidate: its file system item and reference status, whether it is
 * included and of a supported type, and the paths of the files that reference it.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IReadOnlyUploadItemCandidate
    {
        IFileSystemItem FileSystemItem { get; }
        ReferenceStatus ReferenceStatus { get; }
        bool IsIncluded { get; }
        bool IsSupportedFileType { get; }

        IEnumerable<FilePath> ReferencingParentsPaths { get; }
    }
}

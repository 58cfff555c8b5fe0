/*
 * Derives intermediate folder mappings for review nodes, relative to a destination root or end
 * folder.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal interface IReviewUploadNodeUtilities
    {
        /// <summary>
        /// Fills the caller's HashSet rather than returning one, so duplicate mappings collapse.
        /// </summary>
        void ExtractIntermediateFolderMappings(FileSystemMapping mapping, RelativePath destinationEndFolder, HashSet<FileSystemMapping> intermediateFolderMappings);
        HashSet<FileSystemMapping> GetIntermediateFolderMappings(IReviewUploadNode reviewUploadNode, RelativePath destinationRoot);
    }
}

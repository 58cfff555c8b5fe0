using System;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    /// <summary>
    /// The event arguments to be passed along with the event.
    /// </summary>
    public sealed class ReferencedFileEventArgs : EventArgs
    {
        public ReferencedFileEventArgs(FilePath originalPath)
        {
            // A null path fails here, so handlers can read OriginalPath without a null check.
            OriginalPath = originalPath ?? throw new ArgumentNullException(nameof(originalPath));
        }

        /// <summary>
        /// The original, unconfirmed file path.
        /// </summary>
        public FilePath OriginalPath { get; }
    }
}

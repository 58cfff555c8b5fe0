using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal static class UploadItemCandidateExtensions
    {
        /// <summary>The candidate's path as a file path, the form the reference graph keys its files by.</summary>
        public static FilePath GetPath(this IReadOnlyUploadItemCandidate candidate)
            => candidate.FileSystemItem.Path as FilePath ?? new FilePath(candidate.FileSystemItem.Path.Value);
    }
}

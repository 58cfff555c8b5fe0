using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    /// <summary>
    /// Structure that holds the source and destination for a given file system item.
    /// </summary>
    internal sealed record FileSystemMapping
    {
        /// <summary>
        /// Mirrors a positional record's constructor so the type can be built and deconstructed
        /// positionally; Source is the local item and Destination its cloud-relative path.
        /// </summary>
        public FileSystemMapping(IFileSystemItem Source, RelativePath Destination)
        {
            this.Source = Source;
            this.Destination = Destination;
        }
        
        public IFileSystemItem Source { get; init; }
        
        public RelativePath Destination { get; init; }

        /// <summary>
        /// Lets callers write "var (source, destination) = mapping;" with the same order as the
        /// constructor.
        /// </summary>
        public void Deconstruct(out IFileSystemItem Source, out RelativePath Destination)
        {
            Source = this.Source;
            Destination = this.Destination;
        }
    }
}

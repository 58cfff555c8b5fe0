/*
 * Review-step node built from a source-to-destination mapping. Its name, path and parent path all
 * come from the destination rather than the origin, so the review tree is arranged and keyed by
 * where items will land.
 */
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal partial class ReviewUploadNode : UploadNode, IReviewUploadNode
    {
        /// <summary>
        /// The mapping given at construction; Name reads it directly, so it is unaffected if a
        /// subclass overrides PathMapping.
        /// </summary>
        private FileSystemMapping _initialPathMapping;

        public ReviewUploadNode(FileSystemMapping mapping, System.Windows.Media.ImageSource iconSource = null)
            : base(mapping.Source, iconSource)
        {
            _initialPathMapping = mapping;
            PathMapping = mapping;
        }

        public virtual FileSystemMapping PathMapping { get; }

        public override Melvitia.Common.Contracts.FileSystem.Common.FileSystemName Name => PathMethods.GetFileName(_initialPathMapping.Destination);

        public override string PathValue => PathMapping.Destination.Value;

        public override string ParentPathValue => PathMethods.GetDirectoryName(PathMapping.Destination)?.Value;
    }
}

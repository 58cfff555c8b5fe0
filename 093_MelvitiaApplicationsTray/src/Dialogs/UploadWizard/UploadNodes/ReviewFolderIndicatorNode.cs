using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    /// <summary>
    /// A logical folder UI node created during Review step of Upload wizard. 
    /// </summary>
    internal sealed class ReviewFolderIndicatorNode : ReviewUploadNode
    {
        public ReviewFolderIndicatorNode(FileSystemMapping mapping) : base(mapping)
        {
        }

        /// <summary>
        /// Named from the current mapping's destination, where the base class names a node from its
        /// initial mapping.
        /// </summary>
        public override Melvitia.Common.Contracts.FileSystem.Common.FileSystemName Name => PathMethods.GetFileName(PathMapping.Destination);

        public override bool IsFolder => true;
    }
}

/*
 * Virtual root for related data. It only accepts a folder path as destination and reports itself
 * both as a folder and as the related-data folder.
 */
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class RelatedDataRootIndicatorNode : VirtualRootIndicatorNode
    {
        public RelatedDataRootIndicatorNode(FolderRelativePath destination) : base(destination)
        {
        }

        public override bool IsFolder => true;

        public override bool IsRelatedDataFolder => true;
    }
}

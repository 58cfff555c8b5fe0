/*
 * Virtual review-tree root for a project. Its icon is converted from resources once into a static
 * image that every instance shares.
 */
using System.Windows.Media;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class ProjectRootIndicatorNode : VirtualRootIndicatorNode
    {
        /// <summary>
        /// Static, so the bitmap conversion happens once per type rather than once per node.
        /// </summary>
        private static readonly ImageSource _iconSource = Resources.ProjectNodeIcon.ToBitmapSource();

        public ProjectRootIndicatorNode(RelativePath destination) : base(destination)
        {
        }

        public override ImageSource IconSource => _iconSource;
    }
}

/*
 * Root indicator node for a destination path: the base receives the destination, while the icon
 * and the banner text, turned into a file system name, come from the caller.
 */
using Melvitia.Common.Utilities.ExtensionMethods;
using System.Windows.Media;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class ConnectorRootIndicatorNode : VirtualRootIndicatorNode
    {
        private ImageSource _iconSource;
        private string _bannerText;

        public ConnectorRootIndicatorNode(RelativePath destination, ImageSource iconSource, string bannerText)
            : base(destination)
        {
            _iconSource = iconSource;
            _bannerText = bannerText;
        }

        /// <summary>
        /// The parent path value is always an empty string, never null.
        /// </summary>
        public override string ParentPathValue => string.Empty;
        public override ImageSource IconSource => _iconSource;
        public override FileSystemName Name => _bannerText.ToFileSystemName();
    }
}

/*
 * Base for selectable nodes that adds checked and enabled flags, both starting true, whose setters
 * raise change notification through SetField. It overrides OriginPath and FileSystemItem to throw
 * when the base value is null. Name and IsFolder read them, so they throw in that case too.
 */
using Autodesk.Common.Exceptions;
using Melvitia.Common.Utilities.IO;
using System.Windows.Media;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal class SelectUploadNodeBase : UploadNode
    {
        private bool? _isChecked = true;
        private bool _isEnabled = true;

        public SelectUploadNodeBase(IFileSystemItem fileSystemItem, ImageSource iconSource = null)
            : base(fileSystemItem, iconSource) { }

        public bool? IsChecked
        {
            get => _isChecked;
            set => SetField(ref _isChecked, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetField(ref _isEnabled, value);
        }

        /// <summary>
        /// Null when the node has no origin parent path.
        /// </summary>
        public override string ParentPathValue => OriginParentPath?.Value;

        public override IFileSystemPath OriginPath =>
            ExceptionUtils.GetNonNullOrThrow(base.OriginPath, nameof(OriginPath), nameof(OriginPath));

        public override IFileSystemItem FileSystemItem =>
            ExceptionUtils.GetNonNullOrThrow(base.FileSystemItem, nameof(FileSystemItem), nameof(FileSystemItem));

        public override bool IsFolder => FileSystemItem.IsFolder();

        public override FileSystemName Name => OriginPath.GetFileName();
    }
}

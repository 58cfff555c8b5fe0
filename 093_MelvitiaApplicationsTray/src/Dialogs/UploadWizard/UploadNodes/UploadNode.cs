/*
 * Base for upload-tree nodes. It holds the file-system item and an optional icon, and derives the
 * origin path and origin parent from the item. Defaults are not a folder, not related data, and
 * expanded. KeyValue and ParentKeyValue lowercase the path strings invariantly so that a node and
 * its parent match regardless of case; for example, "C:\Data\A.dwg" is keyed as "c:\data\a.dwg".
 */
using System.Globalization;
using System.Windows.Media;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal abstract class UploadNode : NotifyPropertyChangedBase, IUploadNode
    {
        private ImageSource _iconSource;

        protected UploadNode(IFileSystemItem fileSystemItem, ImageSource iconSource = null)
        {
            _iconSource = iconSource;
            FileSystemItem = fileSystemItem;
        }

        /// <summary>
        /// A null item, as virtual roots pass, gives a null origin path.
        /// </summary>
        public virtual IFileSystemPath OriginPath => FileSystemItem?.Path;

        public virtual IFileSystemItem FileSystemItem { get; }

        public abstract Melvitia.Common.Contracts.FileSystem.Common.FileSystemName Name { get; }

        public FolderPath OriginParentPath => PathMethods.GetDirectoryName(OriginPath);

        public virtual bool IsFolder => false;

        public virtual bool IsRelatedDataFolder => false;

        public virtual bool Expanded => true;

        public virtual ImageSource IconSource => _iconSource;

        public virtual string PathValue => OriginPath?.Value;

        public abstract string ParentPathValue { get; }

        public string KeyValue => NormalizeKey(PathValue.GetNonNullOrThrow(nameof(PathValue)));

        public string ParentKeyValue => NormalizeKey(ParentPathValue.GetNonNullOrThrow(nameof(ParentPathValue)));

        /// <summary>
        /// Invariant culture keeps keys identical across machine cultures, avoiding
        /// culture-specific casing rules.
        /// </summary>
        private static string NormalizeKey(string keyValue) => keyValue.ToLower(CultureInfo.InvariantCulture);
    }
}

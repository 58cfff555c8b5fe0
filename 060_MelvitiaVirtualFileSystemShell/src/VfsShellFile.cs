/*
 * Represents a non-folder virtual-file-system item inside the ShellBoost namespace. The
 * constructor derives the item ID from the item info and builds the file system path from the
 * parent path and the item name. It then creates the thumbnail and copies the mapped properties
 * onto the item. Property lookups and column comparisons try the injected provider and comparer
 * first. The base ShellItem behaviour is used only when they decline.
 */
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Shell.ShellProperties;
using Melvitia.Common.Utilities.ExtensionMethods;
using callback.ShellBoost.Core.WindowsPropertySystem;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal class VfsShellFile : ShellItem
    {
        private readonly VfsShellItem _item;
        private readonly IPropertyValueProvider _propertyValueProvider;
        private readonly IVfsItemComparer _itemComparer;

        public VfsShellFile(ShellFolder parent, VfsShellItem item, IVfsShellThumbnailFactory thumbnailFactory, IShellPropertyMapper propertyMapper, IPropertyValueProvider propertyValueProvider, IVfsItemComparer itemComparer)
            : base(parent, VfsShellItemCommon.ToShellItemId(item.Info))
        {
            Check.IsNotNull(item, nameof(item));
            Check.IsNotNull(propertyMapper, nameof(propertyMapper));
            Check.IsNotNull(propertyValueProvider, nameof(propertyValueProvider));
            Check.IsNotNull(itemComparer, nameof(itemComparer));

            _item = item;
            _propertyValueProvider = propertyValueProvider;
            _itemComparer = itemComparer;

            // For a parent at "X:\Docs" and name "a.txt" this gives "X:\Docs\a.txt". It must be
            // set before the thumbnail and property calls below, which read FileSystemPath.
            this.FileSystemPath = Path.Combine(parent.FileSystemPath, item.Info.Name.Value);
            Thumbnail = thumbnailFactory.CreateShellThumbnail(FileSystemPath, _item);
            VfsShellItemCommon.AddPropertiesToShellItem(propertyMapper, _item, (description, value) => SetPropertyValue(description, value));
        }

        public override bool TryGetPropertyValue(PropertyKey key, out object value)
        {
            // Short-circuit evaluation means the base lookup runs only when the provider returns
            // false.
            return _propertyValueProvider.TryGetPropertyValue(key, out value, this.FileSystemPath.ToFileSystemPath(), _item) || base.TryGetPropertyValue(key, out value);
        }

        protected override bool TryCompare(ShellItem other, ShellFolderColumn column, out CompareIdReturnValue value)
        {
            // The comparer handles only the status column, so every other column reaches the base
            // comparison.
            return _itemComparer.TryCompare(this, other, column, out value) || base.TryCompare(other, column, out value);
        }
    }
}

using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Shell.Interfaces;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsPropertySystem;
using Autodesk.Common.IO;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Represents a file to be displayed in a temporary shell namespace.
    /// </summary>
    internal class ShellFile : ShellItem, IMelvitiaShellItem
    {
        private readonly ShellServerApplicationContext _serverContext;
        private readonly IShellItem _item;
        private readonly IComparer<string> _shellComparer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellFile"/> class.
        /// </summary>
        /// <param name="serverContext">The <see cref="ShellServerApplicationContext"/> object
        /// containing a reference to the host application.</param>
        /// <param name="shellParent">The parent <see cref="ShellFolder"/> instance.</param>
        /// <param name="item">The <see cref="IShellItem"/> instance.</param>
        public ShellFile(
            ShellServerApplicationContext serverContext,
            ShellFolder shellParent,
            IShellItem item)
            : base(shellParent, ShellItemCommon.ToShellItemId(item))
        {
            Check.IsNotNull(serverContext, nameof(serverContext));
            Check.IsNotNull(item, nameof(item));

            _serverContext = serverContext;
            _item = item;

            // This setting decides whether the item points at a real path in the workspace or is
            // flagged as a link.
            bool isPermanentFile = ShellUtilities.ShouldUseFileSystemAttributes();

            CanRename = item.CanRename;
            CanDelete = item.CanDelete;
            CanMove = item.CanMove;
            CanLink = true;
            CanCopy = true;
            // Only the extension of the name is used here, and it includes the leading dot, or is
            // empty when the name has none.
            ItemType = new FileInfo(item.Name).Extension;
            Thumbnail = new ShellThumbnail(_serverContext, item);
            DateCreated = item.DateCreated;
            DateModified = item.DateModified;
            // Both permanent and temporary items are flagged as file system items.
            Attributes |= callback.ShellBoost.Core.WindowsShell.SFGAO.SFGAO_FILESYSTEM;  // Common attribute

            if (isPermanentFile)
            {
                // FileSystemPath is set only for permanent files. Temporary ones leave it unset.
                FileSystemPath = Path.Combine(_serverContext.WorkspaceLocation.Value, new Autodesk.Common.IO.FileRelativePath(_item.RelativePath));
            }
            else
            {
                // Temporary files are shown as links instead of carrying a file system path.
                Attributes |= callback.ShellBoost.Core.WindowsShell.SFGAO.SFGAO_LINK;  // temporary file only
            }

            // This runs last, so the mapped properties are set after all the attributes above.
            ShellItemCommon.AddPropertiesToShellItem(_serverContext, _item, SetPropertyValue);
        }

        /// <summary>
        /// Gets the <see cref="IShellItem"/> instance.
        /// </summary>
        public IShellItem Item => _item;

        /// <summary>
        /// Gets a value indicating whether the value of a property can be written.
        /// </summary>
        /// <param name="key">The key of the property to check.</param>
        /// <returns>Returns <c>true</c> if the property can be written, otherwise <c>false</c>.</returns>
        public override bool IsPropertyWritable(PropertyKey key)
        {
            // Every property of this item is read-only in the shell.
            return false;
        }

        /// <summary>
        /// When overridden in derived classes, attempts to get the value of a shell item's
        /// supported file system property with the specified key.
        /// </summary>
        /// <param name="key">The key of the property whose value is to be retrieved.</param>
        /// <param name="value">When the method returns, contains an object value with
        /// the type and value of the corresponding <see cref="PropertyKey"/>, or <see langword="null" />
        /// if the retrieval failed.</param>
        /// <returns>Returns <c>true</c> if the retrieval succeeded, otherwise <c>false</c>.</returns>
        protected override bool TryGetFileSystemValue(PropertyKey key, out object value)
        {
            // No file system property is supplied here, so lookups fall through to the mapped
            // properties.
            value = null;
            return false;
        }

        /// <summary>
        /// When overridden in derived classes, performs a comparison of the values of the
        /// specifed <see cref="ShellFolderColumn"/> of the current <see cref="ShellItem"/> and the specified object.
        /// </summary>
        /// <param name="other">The object to compare to the current object.</param>
        /// <param name="column">The column used to determine the order.</param>
        /// <param name="value">When the method returns, contains the value associated with the
        /// specifed <see cref="ShellFolderColumn"/>, or <c>null</c> if the property doesn't exist.</param>
        /// <returns>Returns <c>true</c> if retrieval succeeds, otherwise <c>false</c>.</returns>
        protected override bool TryCompare(ShellItem other, ShellFolderColumn column, out CompareIdReturnValue value)
        {
            // The shared comparison is tried first. The base comparison is used only when the
            // shared one does not handle the column.
            return ShellItemCommon.TryCompare(this, other, column, _shellComparer, out value) || base.TryCompare(other, column, out value);
        }

        /// <summary>
        /// When overridden in derived classes, retrieves the value of  item's property with the specified
        /// <see cref="PropertyKey"/>.
        /// </summary>
        /// <param name="propKey">The key of the property whose value is to be retrieved.</param>
        /// <param name="value">When the method returns, contains an object value with
        /// the type and value of the corresponding <see cref="PropertyKey"/>, or <see langword="null" />
        /// if the retrieval failed.</param>
        /// <returns>Returns <c>true</c> if the retrieval succeeded, otherwise <c>false</c>.</returns>
        public override bool TryGetPropertyValue(PropertyKey propKey, out object value)
        {
            // Values already known to the base class, including those set in the constructor, take
            // precedence over the host application's mapped properties.
            if (base.TryGetPropertyValue(propKey, out value))
                return true;

            // Properties without a canonical name cannot be mapped, so they are reported as
            // missing.
            if (_item == null ||
                string.IsNullOrEmpty(propKey.CanonicalName))
                return false;

            // The thumbnail cache ID is computed locally and does not go through the property
            // mapper.
            if (propKey == global::callback.ShellBoost.Core.WindowsPropertySystem.System.ThumbnailCacheId)
            {
                value = CalculateThumbnailCacheId();
                return true;
            }

            var converter = _serverContext.PropertyMapper.GetShellDefinition(propKey.Description);
            // Properties with no shell definition in the mapper are reported as missing.
            if (converter == null)
                return false;

            var context = ShellItemCommon.CreateExecutionContext(_serverContext);
            var shellPropertiesToRetrieve = ShellItemCommon.GetPropertiesToRetrieve(converter);
            var shellData = _serverContext.HostApplication.GetItemProperties(context, _item, shellPropertiesToRetrieve);
            object intermediateData = null;
            bool success = ShellItemCommon.ConvertRetrievedPropertiesToPropertyValue(_serverContext.Logger, converter,
                shellData, _item.Properties, out intermediateData);

            // A value produced by the conversion is kept even when the conversion reports failure.
            // Without one, value keeps whatever the base lookup left in it.
            if (intermediateData != null)
                value = intermediateData;

            return success;
        }

        /// <summary>
        /// Gets a shell content object for file streaming.
        /// </summary>
        /// <returns>The shell content object.</returns>
        public override ShellContent GetContent()
        {
            var filepath = Path.Combine(_serverContext.WorkspaceLocation, _item.RelativePath);
            var fileInfo = new FileInfo(filepath);
            // Only hidden files that exist go through the helper process. All other files use the
            // base streaming behaviour.
            if (fileInfo.Exists && fileInfo.Attributes.HasFlag(FileAttributes.Hidden))
            {
                var executeLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The helper executable is resolved from this assembly's directory. The path is
                // quoted so that paths containing spaces arrive as a single argument.
                var procInfo = new ProcessStartInfo()
                {
                    WorkingDirectory = executeLocation,
                    FileName = "Melvitia.ShellBoost.ShellFileManager.exe",
                    Arguments = $"open-stream \"{filepath}\"",
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                // The helper must finish preparing the file before it is opened for reading, so
                // this call blocks until the process exits. If Process.Start returns null, nothing
                // is awaited and the file is opened as it is.
                Process.Start(procInfo)?.WaitForExit();

                return new ReadOnlyAndSharedFileShellContent(filepath);
            }

            return base.GetContent(); 
        }

        /// <summary>
        /// Calculates the thumbnail cache ID.
        /// </summary>
        public long CalculateThumbnailCacheId()
        {
            // Items without thumbnail support always report 0 as their cache ID.
            if (!_item.SupportsThumbnails)
                return 0;

            var eTag = _item.Id;
            var lastModified = _item.DateModified;
            // The hash is computed in int arithmetic and only then widened to long, so it wraps
            // silently on overflow. For example, an Id hash of 5 and a date hash of 7 give (17*23
            // + 5)*23 + 7 = 9115. Because the modification date is part of the hash, editing the
            // file changes the ID and the cached thumbnail is replaced.
            return (17 * 23 + eTag.GetHashCode()) * 23 + lastModified.GetHashCode();
        }
    }
}

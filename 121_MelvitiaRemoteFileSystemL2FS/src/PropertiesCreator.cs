using System.Collections.Generic;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.Display;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>
    /// The drive's core properties that an L2FS item carries: a file's size (shown as a file size);
    /// a folder carries none, and L2FS items name no author.
    /// </summary>
    internal sealed class PropertiesCreator : IPropertiesCreator
    {
        private const string SizeProperty = "System.Size";

        public IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> CreateFileProperties(FileSyncItem item)
        {
            var displayValue = string.Format(new FileSizeFormatProvider(), "{0}", item.Size);
            return new[] { new KeyValuePair<string, IFileSystemPropertyValue>(SizeProperty, new FileSystemPropertyValue(item.Size, displayValue)) };
        }

        public IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> CreateFolderProperties(FolderSyncItem item)
            => new KeyValuePair<string, IFileSystemPropertyValue>[0];
    }
}

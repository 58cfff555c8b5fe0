using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity
{
    /// <summary>
    /// Adds a workspace item's identity to its state, as the bridge reads it: the original times,
    /// checksum and provider properties from its metadata, and its file name; an item without
    /// metadata gets its current times and "MissingCFile".
    /// </summary>
    internal static class IdentityHelper
    {
        internal static Item CreateIdentityItem(Item item, FileSystemInfo info)
        {
            var state = new List<StringProperty>(item.State ?? Enumerable.Empty<StringProperty>());
            var metadata = FileIdentityMetadataManager.ReadMetadata(info.FullName);
            if (metadata == null)
            {
                state.Add(new StringProperty("MissingCFile", bool.TrueString));
                state.Add(new StringProperty("OriginalLastModifiedDate", Format(info.LastWriteTimeUtc)));
                state.Add(new StringProperty("OriginalCreateDate", Format(info.CreationTimeUtc)));
            }
            else
            {
                state.Add(new StringProperty("OriginalLastModifiedDate", Format(metadata.OriginalLastModifiedTime)));
                state.Add(new StringProperty("OriginalCreateDate", Format(metadata.OriginalCreateTime)));
                if (metadata.OriginalChecksum.HasValue)
                {
                    state.Add(new StringProperty("OriginalChecksum", metadata.OriginalChecksum.Value.ToString(CultureInfo.InvariantCulture)));
                }

                foreach (var property in metadata.Properties)
                {
                    state.Add(new StringProperty("CFileMetaProperty:" + property.Name, property.Value));
                }
            }

            state.Add(new StringProperty("FileName", info.FullName));
            return new Item(item) { State = state };
        }

        private static string Format(DateTime time) => time.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);
    }
}

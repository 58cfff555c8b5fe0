/*
 * Static helpers shared across the connector for login checks, folder and item classification,
 * SecureString conversion and identity comparison. Each helper stands alone, except that the
 * sentinel folder pairs with its check and the project-folder setter pairs with its reader through
 * the same property name. Apart from the ordinal URN comparer, the class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Net;
using System.Threading;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Item = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item;
using Reference = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Reference;
using Folder = Autodesk.WipDm.Client.Entities.Folder;
using PropertyValue = Autodesk.WipDm.Client.Entities.PropertyValue;
using Autodesk.Extensions;
using Autodesk.WipDm.Client.Entities;
using Melvitia.Connector.Forge.Common.Settings;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.DM.Wip;
using Melvitia.Connector.Forge.Common.Throttling;

namespace Melvitia.Connector.Forge.Common
{
    public static class Util
    {
        /// <summary>
        /// Ordinal, so URNs that differ only in case are distinct.
        /// </summary>
        public static readonly StringComparer UrnComparer = StringComparer.Ordinal;

        /// <summary>
        /// Attempts to enable TLS 1.2 Connections if possible
        /// </summary>
        internal static void EnableTls12()
        {
            // The OR keeps whatever protocols are already enabled and adds TLS 1.2;
            // ServicePointManager is static, so this affects every connection in the process.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Checks If Login is valid and retries once after 1 second if current attempt fails
        /// </summary>
        public static bool IsLoginValidWithRetry(this ISingleSignOnService service)
        {
            if (!service.IsLoginValid())
            {
                // Blocks the calling thread for one second; at most two checks are made, and the
                // second result is returned as is.
                Thread.Sleep(TimeSpan.FromSeconds(1));
                return service.IsLoginValid();
            }
            return true;
        }
        
        public static Autodesk.WipDm.Client.Entities.Folder GetFolderNotFound()
        {
            // A fresh instance on each call, recognised later by content through IsNotFoundFolder,
            // not by reference.
            return new Autodesk.WipDm.Client.Entities.Folder { Name = "Not Found", Path = "na", Urn = null };
        }

        public static bool IsNotFoundFolder(this Autodesk.WipDm.Client.Entities.Folder folder)
        {
            var notFoundFolder = GetFolderNotFound();
            // Name and Path are compared case-insensitively with the sentinel's "Not Found" and
            // "na"; the folder's Name and Path must be non-null or this throws.
            return
                folder.Name.Equals(notFoundFolder.Name, StringComparison.OrdinalIgnoreCase) &&
                folder.Path.Equals(notFoundFolder.Path, StringComparison.OrdinalIgnoreCase) &&
                folder.Urn == null;
        }

        /// <summary>
        /// Determines if a given folder is a Top-Level Project Folder.
        /// </summary>
        /// <param name="folder"></param>
        public static bool IsProjectFolder(this Folder folder)
        {
            var isFolder = false;
            // A missing property, or a value bool.TryParse rejects, leaves isFolder false.
            if (folder.Properties.TryGetValue("ProjectFolder", out var property)) {
                bool.TryParse(property.Value, out isFolder);
            }
            return isFolder;
        }

        public static void SetProjectFolder(this Folder folder) {
            // Stores bool.TrueString ("True"), which IsProjectFolder parses back as true.
            folder.Properties.Add("ProjectFolder", new PropertyValue() {DataType = PropertyDataType.Boolean, Value = bool.TrueString});
        }

        #region Securestring utilities

        internal static SecureString ToSecureString(string str)
        {
            SecureString secStr = new SecureString();
            // Null or empty input gives an empty SecureString, not null.
            if (!String.IsNullOrEmpty(str))
            {
                foreach (char c in str.ToCharArray())
                    secStr.AppendChar(c);
            }
            return secStr;
        }

        internal static string FromSecureString(SecureString secStr)
        {
            // UTF-16 uses two bytes per char, so a 5-char secret needs 10 bytes.
            int sLen = secStr.Length * 2;
            byte[] sArr = new byte[sLen];

            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(secStr);
            try
            {
                Marshal.Copy(ptr, sArr, 0, sLen);
            }
            finally
            {
                // Runs even if the copy throws, so the unmanaged copy is always zeroed and freed.
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }

            // Decodes as UTF-16 little-endian, matching the layout
            // SecureStringToGlobalAllocUnicode produced.
            return new UnicodeEncoding().GetString(sArr);
        }
        #endregion

        /// <summary>
        /// Checks if both items are under the same top-level folder
        /// </summary>
        internal static bool IsItemWithinProject(Item container, Item item)
        {
            return IsItemWithinProject((string)container.RelativePath, (string)item.RelativePath);
        }

        internal static bool IsItemWithinProject(string containerRelativePath, string itemRelativePath)
        {
            // Only the first backslash-separated segment is compared: "Proj\A\b" and "proj\C"
            // share "Proj" ignoring case under the current culture, so they count as the same
            // project. A path starting with a backslash has an empty first segment.
            var containerTopLevelFolderName = containerRelativePath.Split('\\')[0].Trim('\\');
            var itemTopLevelFolderName = itemRelativePath.Split('\\')[0].Trim('\\');

            return containerTopLevelFolderName.Equals(itemTopLevelFolderName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Checks if the item is the root container
        /// </summary>
        /// <param name="item"></param>
        internal static bool IsItemRoot(Item item)
        {
            return ForgeDataSource.IsItemRoot(item);
        }

        internal static bool IsItemNativeFusionFile(Item item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            bool isNativeFusionFile;
            // False when the state value is missing or not a valid boolean.
            return (bool.TryParse(item.GetSingleStateValue("IsNativeFusionFile"), out isNativeFusionFile) && isNativeFusionFile);
        }

        internal class ReferenceComparer : EqualityComparer<Reference>
        {
            public override bool Equals(Reference r1, Reference r2)
            {
                // All three ids must match; Equals dereferences both references and their ids,
                // while GetHashCode below tolerates nulls.
                return r1.ChildItemId.Equals(r2.ChildItemId, StringComparison.InvariantCulture) &&
                    r1.ParentItemId.Equals(r2.ParentItemId, StringComparison.InvariantCulture) &&
                    r1.ReferenceId.Equals(r2.ReferenceId, StringComparison.InvariantCulture);
            }

            public override int GetHashCode(Reference reference)
            {
                // Hashes only the first non-null id, normally ChildItemId; equal references share
                // that id, so their hashes agree.
                return
                    reference?.ChildItemId?.GetHashCode() ??
                    reference?.ParentItemId?.GetHashCode() ??
                    reference?.ReferenceId?.GetHashCode() ??
                    0;
            }
        }

        internal class ItemComparer : EqualityComparer<Item>
        {
            public override bool Equals(Item item1, Item item2)
            {
                // Items are equal when their Id matches, whatever their other fields.
                return item1.Id.Equals(item2.Id, StringComparison.InvariantCulture);
            }

            public override int GetHashCode(Item item)
            {
                return item?.Id?.GetHashCode() ?? 0;
            }
        }
    }
}

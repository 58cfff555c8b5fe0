/*
 * Converts between virtual-file-system relative paths and shell item ID lists without asking the
 * shell to parse anything. It also forces Explorer to refresh its drive views. Each path segment
 * becomes one ShellItemId through VfsShellItemCommon. The resulting IDs are either appended to a
 * copy of a root list or wrapped in a new relative list. RefreshAllDrives notifies the Desktop and
 * the Computer folder, then flushes the shell's special-folder cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using Autodesk.Common.Windows.Win32;

namespace Melvitia.VirtualFileSystem.Shell
{
    public static class ShellUtilities
    {
        internal static string ShellItemIdsToPartialRelativePathForLoggingOnly(IEnumerable<ShellItemId> shellItemIds)
        {
            Check.IsNotNull(shellItemIds, nameof(shellItemIds));

            // Terminator IDs are skipped and names that map to null or empty are dropped. For IDs
            // named "A", "B" plus a terminator, the result is "A\B".
            IEnumerable<string> filtered = shellItemIds.Where(i => !i.IsTerminator).Select(i => VfsShellItemCommon.ItemNameForShellItemId(i)).ToList().Where(n => !string.IsNullOrEmpty(n));
            return string.Join(Path.DirectorySeparatorChar.ToString(CultureInfo.CurrentCulture), filtered);
        }

        public static void RefreshAllDrives()
        {
            // The Desktop gets a plain update-directory notification first.
            callback.ShellBoost.Core.Utilities.ShellUtilities.ChangeNotify(
                SHCNE.SHCNE_UPDATEDIR,
                SHCNF.SHCNF_IDLIST,
                ShellItemIdList.Desktop);

            ShellItemIdList computerFolderIdList = KnownFolder.Get(FOLDERID.FOLDERID_ComputerFolder).GetIdList(KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT, true);
            // The Computer folder notification adds FLUSH, so the call waits until it is
            // processed, and NOTIFYRECURSIVE so the update also covers everything below it.
            callback.ShellBoost.Core.Utilities.ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEDIR, SHCNF.SHCNF_IDLIST | SHCNF.SHCNF_FLUSH | SHCNF.SHCNF_NOTIFYRECURSIVE, computerFolderIdList);

            NativeMethods.Shell.SHFlushSFCache();
        }

        internal static ShellItemIdList GetIdListWithoutParsing(ShellItemIdList rootIdList, RelativePath relativePath)
        {
            Check.IsNotNull(rootIdList, nameof(rootIdList));
            Check.IsNotNull(relativePath, nameof(relativePath));

            IEnumerable<ShellItemId> shellItemIds = RelativePathToShellItemIds(relativePath);
            return CreateShellItemIdList(rootIdList, shellItemIds);
        }

        private static IEnumerable<ShellItemId> RelativePathToShellItemIds(RelativePath relativePath)
        {
            Check.IsNotNull(relativePath, nameof(relativePath));

            // An empty path gives no IDs, so callers end up with just the root list or an empty
            // relative list.
            if (string.IsNullOrEmpty(relativePath))
            {
                return Enumerable.Empty<ShellItemId>();
            }

            // No trimming is done: "A\B" gives two IDs, but a leading or trailing separator
            // produces an empty segment that is still converted.
            return relativePath.Value.Split(Path.DirectorySeparatorChar).Select(VfsShellItemCommon.ShellItemIdForItemName);
        }

        private static ShellItemIdList CreateShellItemIdList(ShellItemIdList parent, IEnumerable<ShellItemId> children)
        {
            // The parent is cloned so the caller's root list is left unchanged by AddRange.
            ShellItemIdList parentClone = parent.Clone();
            parentClone.AddRange(children);

            return parentClone;
        }

        internal static ShellItemIdList GetRelativeIdListWithoutParsing(RelativePath relativePath)
        {
            Check.IsNotNull(relativePath, nameof(relativePath));
            return new ShellItemIdList(RelativePathToShellItemIds(relativePath));
        }
    }
}

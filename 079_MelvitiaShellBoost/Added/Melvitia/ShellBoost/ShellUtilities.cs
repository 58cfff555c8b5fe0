using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsShell;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Shell helpers of the drive's namespace: id lists built from relative paths without asking
    /// the shell to parse them, the folder view of a call, and the change notifications sent to
    /// Explorer.
    /// </summary>
    public static class ShellUtilities
    {
        private static readonly char[] PathSeparators = { '\\', '/' };

        /// <summary>
        /// Sends a change notification to the shell and raises <see cref="Notify.ChangeNotifyEvent"/>.
        /// </summary>
        public static void ChangeNotify(SHCNE eventId, SHCNF flags, ShellItemIdList idList)
        {
            global::callback.ShellBoost.Core.Utilities.ShellUtilities.ChangeNotify(eventId, flags, idList);
            Notify.OnChangeNotify(eventId, idList, null);
        }

        /// <summary>
        /// True when the shell call comes from a process that is not Windows Explorer (a file
        /// dialog of an application): items then carry their path in the workspace. Outside a shell
        /// call, or for Explorer, items are shown as virtual ones.
        /// </summary>
        public static bool ShouldUseFileSystemAttributes()
        {
            var context = ShellContext.Current;
            return !context.IsEmpty && context.IsClientProcessWindowsExplorer == false;
        }

        /// <summary>The attributes of a file that does not exist yet but may be created.</summary>
        public static SFGAO GetDefaultFileAttributes(bool isHidden)
        {
            var attributes = ShellItem.DefaultItemAttributes | SFGAO.SFGAO_FILESYSTEM;
            return isHidden ? attributes | SFGAO.SFGAO_HIDDEN : attributes;
        }

        /// <summary>
        /// Byte-equal id lists are equivalent; others when the shell compares them as the same
        /// item.
        /// </summary>
        public static bool ShellItemIdListsAreEquivalent(ShellItemIdList idList1, ShellItemIdList idList2)
        {
            if (ReferenceEquals(idList1, idList2))
            {
                return true;
            }

            if (idList1 is null || idList2 is null)
            {
                return false;
            }

            return idList1.Equals(idList2) || idList1.ComparesAsAbsolute(idList2, SHCIDS.SHCIDS_CANONICALONLY, false) == 0;
        }

        /// <summary>
        /// The id list of a path below a root: a copy of the root with one item id per name of the
        /// path. An empty path gives the root.
        /// </summary>
        public static ShellItemIdList GetIdListWithoutParsing(ShellItemIdList rootIdList, RelativePath relativePath)
        {
            if (rootIdList is null)
            {
                throw new ArgumentNullException(nameof(rootIdList));
            }

            var idList = rootIdList.Clone();
            idList.AddRange(RelativePathToShellItemIds(relativePath));
            return idList;
        }

        public static ShellItemIdList GetRelativeIdListWithoutParsing(RelativePath relativePath)
        {
            return new ShellItemIdList(RelativePathToShellItemIds(relativePath));
        }

        /// <summary>The path under every root the server shows the drive through.</summary>
        internal static IEnumerable<ShellItemIdList> GetAllIdListsWithoutParsing(ShellServer server, RelativePath relativePath)
        {
            return server.GetDistinctRootIdList().Select(root => GetIdListWithoutParsing(root, relativePath)).ToList();
        }

        /// <summary>
        /// The names of the ids joined with backslashes, for example "a\b"; null when an id carries
        /// no name or there is none.
        /// </summary>
        public static string ShellItemIdsToRelativePath(ShellItemIdList idList)
        {
            if (idList is null)
            {
                throw new ArgumentNullException(nameof(idList));
            }

            var names = idList.Where(id => !id.IsTerminator).Select(ShellItemCommon.ItemNameForShellItemId).ToList();
            if (names.Count == 0 || names.Any(n => n is null))
            {
                return null;
            }

            return string.Join("\\", names);
        }

        /// <summary>
        /// Runs the action with the folder view of the current shell call, or with null when the
        /// folder is not shown in a view. Failures are logged and passed on to the task.
        /// </summary>
        public static async Task DoWithShellView(global::callback.ShellBoost.Core.ShellFolder folder, Action<ShellBoostView> action, ILogger logger)
        {
            // The context belongs to the calling thread, so it is taken before the first await.
            var context = ShellContext.Current;
            try
            {
                var view = await context.GetShellBoostViewAsync(folder).ConfigureAwait(false);
                action(view);
            }
            catch (Exception ex)
            {
                logger?.Log(LogType.Error, null, null, ex, "Unable to act on the shell view of {FolderName}", folder?.DisplayName);
                throw;
            }
        }

        private static IEnumerable<ShellItemId> RelativePathToShellItemIds(RelativePath relativePath)
        {
            if (relativePath is null)
            {
                throw new ArgumentNullException(nameof(relativePath));
            }

            return relativePath.Value.Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries).Select(ShellItemCommon.ShellItemIdForItemName).ToList();
        }

        /// <summary>
        /// Change notifications of the drive's items. Each takes absolute id lists and logs what it
        /// sends.
        /// </summary>
        public static class Notify
        {
            /// <summary>Raised for every notification sent, with the event and its id lists (the second may be null).</summary>
            public static event Action<SHCNE, ShellItemIdList, ShellItemIdList> ChangeNotifyEvent;

            public static void ItemCreate(ShellItemIdList idList, ILogger logger) => Send(SHCNE.SHCNE_CREATE, SHCNF.SHCNF_IDLIST, idList, null, logger);

            public static void ItemUpdate(ShellItemIdList idList, ILogger logger) => Send(SHCNE.SHCNE_UPDATEITEM, SHCNF.SHCNF_IDLIST, idList, null, logger);

            public static void ItemDelete(ShellItemIdList idList, ILogger logger) => Send(SHCNE.SHCNE_DELETE, SHCNF.SHCNF_IDLIST, idList, null, logger);

            public static void ItemRename(ShellItemIdList oldIdList, ShellItemIdList newIdList, ILogger logger) => Send(SHCNE.SHCNE_RENAMEITEM, SHCNF.SHCNF_IDLIST, oldIdList, newIdList, logger);

            public static void FolderRename(ShellItemIdList oldIdList, ShellItemIdList newIdList, ILogger logger) => Send(SHCNE.SHCNE_RENAMEFOLDER, SHCNF.SHCNF_IDLIST, oldIdList, newIdList, logger);

            /// <summary>With <paramref name="recursive"/>, the folders below are refreshed too.</summary>
            public static void FolderUpdate(ShellItemIdList idList, bool recursive, ILogger logger)
            {
                var flags = recursive ? SHCNF.SHCNF_IDLIST | SHCNF.SHCNF_NOTIFYRECURSIVE : SHCNF.SHCNF_IDLIST;
                Send(SHCNE.SHCNE_UPDATEDIR, flags, idList, null, logger);
            }

            /// <summary>Tells Explorer that the drive at this root is gone; sent at once (flushed).</summary>
            public static void DriveRemoved(ShellItemIdList rootIdList, ILogger logger) => Send(SHCNE.SHCNE_DRIVEREMOVED, SHCNF.SHCNF_IDLIST | SHCNF.SHCNF_FLUSH, rootIdList, null, logger);

            internal static void OnChangeNotify(SHCNE eventId, ShellItemIdList idList1, ShellItemIdList idList2)
            {
                ChangeNotifyEvent?.Invoke(eventId, idList1, idList2);
            }

            private static void Send(SHCNE eventId, SHCNF flags, ShellItemIdList idList1, ShellItemIdList idList2, ILogger logger)
            {
                logger?.Log(LogType.Debug, "Shell change notification {EventId} for {IdList}", eventId, idList1?.DebugString);
                if (idList2 is null)
                {
                    global::callback.ShellBoost.Core.Utilities.ShellUtilities.ChangeNotify(eventId, flags, idList1);
                }
                else
                {
                    global::callback.ShellBoost.Core.Utilities.ShellUtilities.ChangeNotify(eventId, flags, idList1, idList2);
                }

                OnChangeNotify(eventId, idList1, idList2);
            }
        }
    }
}

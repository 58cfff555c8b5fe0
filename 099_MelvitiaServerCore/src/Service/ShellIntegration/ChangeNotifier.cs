/*
 * Sends Windows shell change notifications for items of the connected data sources. A notifier is
 * bound to one event type when it is constructed; item ids are collected with Add, then
 * SendNotifications resolves each id to the item ID lists that CoreItemCache holds for it and
 * passes them to SHChangeNotify. New files, and updated items without cached ID lists, are located
 * instead by parsing their shell path and appending the result to the parent folder's cached ID
 * lists. Each notification sent is also raised through the static SHChangeNotifyEvent for
 * observers in the same process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Unmanaged;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Server.Core.Service.ShellIntegration
{
    internal sealed class ChangeNotifier
    {
        /// <summary>
        /// Ids that compare equal under MelvitiaId's equality are kept once, so each produces one
        /// round of notifications; the set is emptied at the end of each SendNotifications.
        /// </summary>
        private readonly ICollection<MelvitiaId> _notifiyIds = new HashSet<MelvitiaId>();
        /// <summary>
        /// May be null; the parse-display-name path then sends nothing.
        /// </summary>
        private readonly IDesktopConnectorServiceInternal _dsService;
        private readonly ShellChangeNotifyEvent _notifyEvent;
        private readonly ILogger _logger;

        /// <summary>
        /// WaitForNotificationToComplete starts false, so notifications are posted without waiting
        /// unless a caller sets it. The logger is null when no global logger exists, and every log
        /// call guards for that.
        /// </summary>
        public ChangeNotifier(ShellChangeNotifyEvent notifyEvent, IDesktopConnectorServiceInternal desktopConnectorService)
        {
            _notifyEvent = notifyEvent;
            _dsService = desktopConnectorService;
            WaitForNotificationToComplete = false;
            _logger = Logging.Logger?.CreateContextLogger(Tags.ShellNotifications, null);
        }

        public void Add(MelvitiaId id)
        {
            // Null is rejected here so that SendNotifications never has to check for it.
            if (id == null) throw new ArgumentNullException(nameof(id));
            _notifiyIds.Add(id);
        }

        public bool WaitForNotificationToComplete { get; set; }

        /// <summary>
        /// Sends the notification
        /// </summary>
        public void SendNotifications()
        {

            foreach (var melvitiaId in _notifiyIds)
            {
                // Every event other than Create starts from the item's cache entry.
                if (_notifyEvent != ShellChangeNotifyEvent.Create)
                {//new file case is handled separately
                    var coreItem = CoreItemCache.Get(melvitiaId);
                    if (coreItem == null)
                    {
                        _logger?.Log(LogType.Warning, "Item not in cache. Unable to send {NotificationType} notification for {RelativePath}",
                            _notifyEvent.ToString(), melvitiaId.RelativePath);
                        continue; //Nothing to do. We dont know this item and have no data where explorer is watching this item
                    }
                    if (_notifyEvent == ShellChangeNotifyEvent.Delete)
                    {
                        // The cache entry is dropped before notifying, but coreItem already holds
                        // the ID lists, so the delete notification still goes to each of them.
                        CoreItemCache.Remove(melvitiaId);
                    }

                    var pidls = coreItem.Pidls;
                    // An updated item without cached ID lists is located by its shell path
                    // instead; for other events an empty list sends nothing.
                    if (!pidls.Any() && _notifyEvent == ShellChangeNotifyEvent.UpdateItem)
                    {
                        SendNotificationUsingParseDisplayNameAndLog(melvitiaId);
                    }
                    else
                    {
                        foreach (var pidl in pidls)
                        {
                            // Null entries in the cached list are skipped.
                            if (pidl != null)
                            {
                                _logger?.Log(LogType.Trace,
                                    new[] { KeyValuePairUtils.CreateStringPair("PIDL", new ShellItemIdList(pidl).ToString()) },
                                    "Sending shell notification {NotificationType} for {RelativePath}",
                                    _notifyEvent.ToString(),
                                    coreItem.Item.RelativePath.Value);
                                Notify(_notifyEvent, pidl, WaitForNotificationToComplete);
                            }
                        }
                    }
                }
                else if (_notifyEvent == ShellChangeNotifyEvent.Create)
                {
                    SendNotificationUsingParseDisplayNameAndLog(melvitiaId);
                }
            }
            // Cleared after the loop, so a second call without new Add calls sends nothing.
            _notifiyIds.Clear();
        }

        private void SendNotificationUsingParseDisplayNameAndLog(MelvitiaId id)
        {
            if (_dsService == null)
            {
                //no further processing needed for testing or ds listing only
                return;
            }
            _logger?.Log(LogType.Trace, "Sending shell notification {NotificationType}",
                _notifyEvent.ToString());
            SendNotificationUsingParseDisplayName(id);
        }

        /// <summary>
        /// Entry point for callers that hold a ShellItemIdList. Its bytes are handed to the
        /// byte-array overload, which includes the UpdateDir substitution.
        /// </summary>
        internal static void Notify(ShellChangeNotifyEvent eventId, ShellItemIdList item1, bool waitForNotificationToComplete)
        {
            if (item1 == null) throw new ArgumentNullException(nameof(item1));
            Notify(eventId, item1.Bytes.ToArray(), waitForNotificationToComplete);
        }

        /// <summary>
        /// Builds the item's shell path from its provider and parses it to an absolute ID list.
        /// Then, for every cached ID list of the parent folder, it appends the last ID of that
        /// result and sends a notification with the combined list. A parent cached with two ID
        /// lists, for example, yields two notifications. The method stops with a warning if the
        /// provider, the parse result or a cached parent is missing.
        /// </summary>
        private void SendNotificationUsingParseDisplayName(MelvitiaId melvitiaId)
        {
            var provider = _dsService.GetProviderByIdOrNull(melvitiaId.DataSourceId);
            if (provider == null)
            {
                _logger?.Log(LogType.Warning, "Can not send Add notification for '{RelativePath}' because data source id '{DataSourceId}' could not be found.", 
                    melvitiaId.RelativePath, melvitiaId.DataSourceId);
                return;
            }

            var shellPath = DesktopConnectorService.vtip.DesktopConnectorService.ShellPathFromProviderRelativePath(provider, melvitiaId.RelativePath);
            // Blocks on the parse, which runs on a thread-pool thread through Task.Run.
            var pidl = ShellPathToPidlAsync(shellPath).Result;
            if(pidl == null)
            {
                _logger?.Log(LogType.Warning, "Can not send Add notification for '{ShellPath}'. ShellPathToPidl failed", shellPath);
                return;
            }

            // The parent entry is looked up in the same data source; without cached ID lists for
            // it there is nothing to append the new item's ID to.
            var parentFolder = new RelativePath(melvitiaId.RelativePath).GetParentFolder();
            var parent = CoreItemCache.Get(new MelvitiaId(melvitiaId.DataSourceId, parentFolder.Value));
            if (parent == null || !parent.Pidls.Any())
            {
                _logger?.Log(LogType.Warning, "Can not send Add notification for '{ShellPath}' because there are no explorer windows viewing the parent folder", shellPath);
                return;
            }

            foreach (var apidl in parent.Pidls)
            {
                var shellItemIdList = new ShellItemIdList(apidl);
                shellItemIdList.Add(new ShellItemIdListAbsolute(pidl).LastId);

                // For Create and UpdateItem, the combined list is saved with the item's cache
                // entry when one exists, so the cache now has an ID list for an item that may have
                // had none.
                if (_notifyEvent == ShellChangeNotifyEvent.Create || _notifyEvent == ShellChangeNotifyEvent.UpdateItem)
                {//Save pidl for cache in case its a new file create notification
                    var itemInCache = CoreItemCache.Get(melvitiaId);
                    if (itemInCache != null) CoreItemCache.Set(itemInCache.Item, shellItemIdList.Bytes.ToArray());
                }
                Notify(_notifyEvent, shellItemIdList, WaitForNotificationToComplete);
            }
        }

        /// <summary>
        /// Used to obtain PIDL for OEM=NONE configures.
        /// Utilizing the PIDL from coreitem for new file notifications does not work as autocad and similar applications save files using their own method
        /// This does not contain the notification to get the temp file and loses metadata
        /// Notification needs to be sent to explorer using path to the file
        /// supports relative, absolute and UNC paths that windows SHELL supports.
        /// </summary>
        private static async System.Threading.Tasks.Task<ShellItemIdList> ShellPathToPidlAsync(string name)
        {
            //IBindCtx = NULL
            // This has been confirmed to produce a FQID that can be used for shell notifications for parsing display name

            var res = await ParseDisplayNameAsync(name).ConfigureAwait(false);
            // A failed HRESULT gives null, which the caller logs before stopping; ppidl is neither
            // read nor freed in that case.
            if (Failed(res.Item1)) return null;
            var ppidl = res.Item2;
            try
            {
                return new ShellItemIdList(ppidl);
            }
            finally
            {
                // The native ID list from the parse is freed in finally, including when building
                // the ShellItemIdList throws.
                Marshal.FreeCoTaskMem(ppidl);
            }
        }

        private static class NativeMethods
        {
            internal const UInt32 SHCNF_IDLIST = 0x0000; // PIDLs
            internal const UInt32 SHCNF_PATHW = 0x0005;  // Unicode display names
            internal const UInt32 SHCNF_NOTIFYRECURSIVE = 0x00010000; // Recursive, used with SHCN_UPDATEDIR

            /// <summary>
            /// SHCNF_FLUSH makes SHChangeNotify return only after the notification has been
            /// delivered; SHCNF_FLUSHNOWAIT starts delivery and returns at once.
            /// </summary>
            internal const UInt32 SHCNF_FLUSH = 0x1000;
            internal const UInt32 SHCNF_FLUSHNOWAIT = 0x3000;

            [DllImport("shell32.dll")]
            internal static extern void SHChangeNotify(Int32 wEventId, UInt32 uFlags, IntPtr dwItem1, IntPtr dwItem2);

            [DllImport("shell32.dll")]
            internal static extern void SHChangeNotify(Int32 wEventId, UInt32 uFlags, [MarshalAs(UnmanagedType.LPWStr)] String pszName, IntPtr dwItem2);

            /// <summary>
            /// Returns an HRESULT and, through ppidl, an ID list that the caller frees with
            /// Marshal.FreeCoTaskMem.
            /// </summary>
            [DllImport("Melvitia.Applications.ShellExtensionsEZ.dll", CharSet = CharSet.Unicode)]
            internal static extern int ParseDisplayName(string name, IntPtr pbc, out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);
        }

        /// <summary>
        /// Runs the native parse on a thread-pool thread and returns the HRESULT together with the
        /// ID list pointer.
        /// </summary>
        private static Task<Tuple<int, IntPtr>> ParseDisplayNameAsync(string name)
        {
            return Task.Run(() => ParseDisplayNameInternal(name));
        }

        private static Tuple<int, IntPtr> ParseDisplayNameInternal(string name)
        {
            IntPtr ppidl;
            // A fixed attribute mask is passed in; the attributes returned are discarded.
            uint sfgaoIn = 0xA8000000u;

            var hr = NativeMethods.ParseDisplayName(name, IntPtr.Zero, out ppidl, sfgaoIn, out uint _);
            return Tuple.Create(hr, ppidl);
        }

        /// <summary>
        /// COM convention: a negative HRESULT is a failure, so 0 and positive success codes pass.
        /// </summary>
        private static bool Failed(int hr)
        {
            return hr < 0;
        }

        /// <summary>
        /// An UpdateDir whose ID list ends in an ID that is not a valid ShellMelvitiaItemId is
        /// replaced by MkDir, Create and AssocChanged, in that order, for the same list. Those
        /// recursive calls are not UpdateDir, so they go straight on to the native call.
        /// </summary>
        private static void Notify(ShellChangeNotifyEvent eventId, byte[] item1, bool waitForNotificationToComplete)
        {
            //Shell is known to request IDLIST of folders in these cases. (explorer open path to a file folder dev/release installer.exe is an example) 
            if (eventId == ShellChangeNotifyEvent.UpdateDir && !ShellMelvitiaItemId.IsValid(new ShellItemIdListAbsolute(item1).LastId))
            {
                Notify(ShellChangeNotifyEvent.MkDir, item1, waitForNotificationToComplete);
                Notify(ShellChangeNotifyEvent.Create, item1, waitForNotificationToComplete);
                Notify(ShellChangeNotifyEvent.AssocChanged, item1, waitForNotificationToComplete);
                return;
            }

            // The bytes are copied to unmanaged memory only for the native call and released when
            // the using block ends.
            using (ByteArrayCopiedAsUnmanagedPointer item1Pointer = new ByteArrayCopiedAsUnmanagedPointer(item1))
            {
                var PidlPtr = item1Pointer.Pointer;
                Notify(eventId, PidlPtr, item1, waitForNotificationToComplete);
            }
        }
        private static void Notify(ShellChangeNotifyEvent eventId, IntPtr item1, byte[] pidlAsByteArray, bool waitForNotificationToComplete)
        {
            // Flags always mark item1 as an ID list, and item2 is always zero.
            uint flushFlag = waitForNotificationToComplete ? NativeMethods.SHCNF_FLUSH : NativeMethods.SHCNF_FLUSHNOWAIT;
            uint flags = NativeMethods.SHCNF_IDLIST | flushFlag;
            NativeMethods.SHChangeNotify((int)eventId, flags, item1, IntPtr.Zero);

            // Observers are told after the native call returns, with the same bytes; each of the
            // three substituted events is reported separately.
            FireSHChangeNotifyEvent(eventId, pidlAsByteArray);
        }

        internal delegate void SHChangeNotifyDelegate(ShellChangeNotifyEvent eventId, byte[] pidlAsByteArray);
        /// <summary>
        /// The event is static, so subscribers stay attached for the life of the process until they
        /// unsubscribe.
        /// </summary>
        internal static event SHChangeNotifyDelegate SHChangeNotifyEvent;


        private static void FireSHChangeNotifyEvent(ShellChangeNotifyEvent eventId, byte[] pidlAsByteArray)
        {
            SHChangeNotifyEvent?.Invoke(eventId, pidlAsByteArray);
        }
    }
}

/*
 * Holds a tree of context-menu items for one ShellFolderServer, gives out item ids and indexes,
 * and routes invocations to handlers. Items built against this menu take their Id from CurrentId
 * and their Index from CurrentIndex, so both counters only grow as items are constructed or
 * imported through Merge. Removals and state changes are kept apart from the tree, in RemovedIds
 * and ChangedStates, keyed by id. Invoke first raises InvokeItem and, if no handler reports S_OK,
 * falls back to the chosen item's own Invoke event. For IPC only the Items tree is converted, and
 * FromIpcValue rebuilds a menu from such an object array; Trace prints the tree as indented text.
 */
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace callback.ShellBoost.Core
{
    public sealed class ShellMenu : IIpcDictionaryConvertible
    {
        internal IpcCookie _cookie;
        /// <summary>
        /// A set, so adding the same id twice keeps one entry; both RemoveIdsWhere and
        /// RemoveIdsRange write here.
        /// </summary>
        private readonly HashSet<int> _removedIds = new HashSet<int>();
        /// <summary>
        /// Keyed by item id; a later ChangeStatesWhere call for the same id overwrites the earlier
        /// state.
        /// </summary>
        private readonly Dictionary<int, MFS> _changedStates = new Dictionary<int, MFS>();
        /// <summary>
        /// Lookup table read by GetById; a missing key yields null there.
        /// </summary>
        internal Dictionary<int, ShellMenuItem> _byId = new Dictionary<int, ShellMenuItem>();

        /// <summary>
        /// Menus built this way get CMF_RESERVED as their flags; FromIpcValue is the path that
        /// supplies other flags.
        /// </summary>
        internal ShellMenu(ShellFolderServer server, ShellMenuMergeType mergeType)
            : this(server, CMF.CMF_RESERVED, mergeType)
        {
        }

        private ShellMenu(ShellFolderServer server, CMF flags, ShellMenuMergeType mergeType)
        {
            this.Server = server;
            // Ids start at 1 while CurrentIndex starts at 0, so the first item created against
            // this menu gets Id 1 and Index 0.
            this.CurrentId = 1;
            this.Items = new ShellMenuItemList(this);
            this.Flags = flags;
            this.MergeType = mergeType;
        }

        internal static ShellMenu FromIpcValue(ShellFolderServer server, CMF flags, object value,
            ShellMenuMergeType mergeType)
        {
            var r = new ShellMenu(server, flags, mergeType);
            // A value that is not an object array reaches FillFromIpcDictionary as null through
            // the as cast.
            r.Items.FillFromIpcDictionary(value as object[]);
            return r;
        }

        public ShellFolderServer Server { get; }
        public ShellMenuMergeType MergeType { get; }
        public CMF Flags { get; }
        internal int CurrentId { get; set; }
        internal int CurrentIndex { get; set; }

        public ShellMenuItemList Items { get; }

        /// <summary>
        /// Depth-first, parent before children: for a top item A with child B followed by top item
        /// C, the order is A, B, C. It is evaluated lazily on each enumeration.
        /// </summary>
        public IEnumerable<ShellMenuItem> AllItems
        {
            get
            {
                foreach (var item in this.Items)
                {
                    yield return item;

                    foreach (var i in item.AllItems)
                        yield return i;
                }
            }
        }

        public IEnumerable<int> AllItemsIds
        {
            get { return this.AllItems.Select(i => i.Id); }
        }

        public IEnumerable<int> AllItemsMenuIds
        {
            get { return this.AllItems.Select(i => i.MenuId); }
        }

        public event EventHandler<ShellMenuInvokeEventArgs> InvokeItem;

        public ICollection<int> RemovedIds
        {
            get { return this._removedIds; }
        }

        public IDictionary<int, MFS> ChangedStates
        {
            get { return this._changedStates; }
        }

        /// <summary>
        /// The predicate returns null to leave an item alone, or a state to record under that
        /// item's Id; both arguments are required.
        /// </summary>
        public void ChangeStatesWhere(IEnumerable<ShellMenuItem> items, Func<ShellMenuItem, MFS?> predicate)
        {
            if (items == null) throw new ArgumentNullException("items");
            if (predicate == null) throw new ArgumentNullException("predicate");

            foreach (var item in items)
            {
                var newState = predicate(item);
                if (newState != null)
                {
                    this._changedStates[item.Id] = newState.Value;
                }
            }
        }

        /// <summary>
        /// Unlike ChangeStatesWhere, a null predicate is allowed and marks every given item's Id
        /// for removal; only the given items are visited, not their children.
        /// </summary>
        public void RemoveIdsWhere(IEnumerable<ShellMenuItem> items, Func<ShellMenuItem, bool> predicate)
        {
            if (items == null) throw new ArgumentNullException("items");

            foreach (var item in items)
            {
                if (predicate == null || predicate(item))
                {
                    this._removedIds.Add(item.Id);
                }
            }
        }

        /// <summary>
        /// A null sequence is ignored; the values go into the same set that RemoveIdsWhere fills
        /// with item Id values.
        /// </summary>
        public void RemoveIdsRange(IEnumerable<int> menuIds)
        {
            if (menuIds == null)
                return;

            foreach (var item in menuIds)
            {
                this._removedIds.Add(item);
            }
        }

        /// <summary>
        /// Post-increment returns the current value and then advances it, so consecutive calls on a
        /// fresh menu give 1, 2, 3.
        /// </summary>
        internal int GetId()
        {
            return this.CurrentId++;
        }

        internal int GetIndex()
        {
            return this.CurrentIndex++;
        }

        /// <summary>
        /// Only the Items tree goes over IPC; RemovedIds, ChangedStates and Flags are not part of
        /// this value.
        /// </summary>
        object IIpcDictionaryConvertible.Convert()
        {
            return this.Items.ConvertForIpcDictionary();
        }

        /// <summary>
        /// The argument is looked up as a key of _byId; returns null when no entry exists.
        /// </summary>
        public ShellMenuItem GetById(int index)
        {
            ShellMenuItem result;
            _byId.TryGetValue(index, out result);
            return result;
        }

        /// <summary>
        /// Items already owned by this menu are added as the same instance; items from another
        /// menu, or with no menu, are copied by ImportToMenu with fresh ids from this menu's
        /// counters.
        /// </summary>
        public void Merge(IEnumerable<ShellMenuItem> items)
        {
            if (items == null)
                return;

            foreach (var item in items)
            {
                var importItem = item.ImportToMenu(this);
                this.Items.Add(importItem);
            }
        }

        public void MergeNewMenu()
        {
            ShellMenuItemList items;

            // On an STA thread the New menu is extracted directly; otherwise extraction runs
            // inside WindowsUtilities.DoModelessAsync on a thread-pool task and this thread blocks
            // on Result, so exceptions arrive wrapped in AggregateException.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                items = ShellUtilities.ExtractNewMenu(true, true);
            }
            else
            {
                items = Task.Run(async () => await WindowsUtilities.DoModelessAsync(() =>
                {
                    return ShellUtilities.ExtractNewMenu(true, true);
                })).Result;
            }

            this.Merge(items);
        }

        public void AddInvokeItemHandler(EventHandler<ShellMenuInvokeEventArgs> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            // The WPF weak event manager subscribes by event name, so the string must match the
            // InvokeItem event, and it holds the handler weakly so subscribing does not keep the
            // handler's target alive.
            System.Windows.WeakEventManager<ShellMenu, ShellMenuInvokeEventArgs>.AddHandler(this, "InvokeItem", handler);
        }

        internal bool Invoke(ShellMenuInvokeEventArgs e)
        {
            // Menu-level handlers run first and mark the invocation handled by setting HResult to
            // S_OK; the args start at E_NOTIMPL, so with no handler the item fallback below runs.
            var i = this.InvokeItem;
            if (i != null)
                i(this, e);

            if (e.HResult == HResults.S_OK)
                return true;

            // The chosen item's own Invoke event gets a chance only when no menu-level handler
            // reported S_OK.
            var menuItem = e.MenuItem;
            if (menuItem != null)
            {
                menuItem.OnInvoke(e);

                if (e.HResult == HResults.S_OK)
                    return true;
            }

            // Any HResult other than S_OK, including error codes set by handlers, counts as not
            // handled.
            return false;
        }

        public string Trace()
        {
            return ShellMenu.Trace(this.Items);
        }

        public static string Trace(IEnumerable<ShellMenuItem> items)
        {
            using (var w = new System.IO.StringWriter())
            {
                Trace(items, 0, w);
                return w.ToString();
            }
        }

        /// <summary>
        /// Picks the line format from Installer.IsNetCore: the .NET Framework form also prints
        /// MenuId and a Bitmap size, the .NET Core form does not.
        /// </summary>
        public static void Trace(IEnumerable<ShellMenuItem> items, int indent, System.IO.TextWriter writer)
        {
            if (Installer.IsNetCore)
            {
                TraceNetCore(items, indent, writer);
            }
            else
                TraceNetFramework(items, indent, writer);
        }

        public static void TraceNetFramework(IEnumerable<ShellMenuItem> items, int indent, System.IO.TextWriter writer)
        {
            if (items == null)
                return;

            if (writer == null)
                throw new ArgumentNullException("writer");

            // One space per nesting level; the recursive call below passes indent + 1.
            string indStr = new string(' ', indent);

            foreach (var item in items)
            {
                writer.Write(indStr);

                // Example: an enabled string item with text &Open, Index 0, Id 1, MenuId 0 and
                // verb open prints + `Open` (0/1/0) [open].
                string line = $"+ `{item.DisplayText}` ({item.Index}/{item.Id}/{item.MenuId})";

                // A native handle takes precedence, so a Bitmap size is printed only when
                // BitmapHandle is zero.
                if (item.BitmapHandle != IntPtr.Zero)
                {
                    line += $" HBITMAP({item.BitmapHandle})";
                }
                else if (item.Bitmap != null)
                {
                    line += $" Bitmap({item.Bitmap.Size})";
                }

                // Only a non-default state or type is printed, which keeps lines for enabled
                // string items short.
                if (item.State != MFS.MFS_ENABLED)
                {
                    line += $" {item.State}";
                }

                if (item.Type != MFT.MFT_STRING)
                {
                    line += $" {item.Type}";
                }

                if (!string.IsNullOrWhiteSpace(item.Verb))
                {
                    line += $" [{item.Verb}]";
                }

                writer.WriteLine(line);

                TraceNetFramework(item.Items, indent + 1, writer);
            }
        }

        public static void TraceNetCore(IEnumerable<ShellMenuItem> items, int indent, System.IO.TextWriter writer)
        {
            if (items == null)
                return;

            if (writer == null)
                throw new ArgumentNullException("writer");

            string indStr = new string(' ', indent);

            foreach (var item in items)
            {
                writer.Write(indStr);

                // Same layout as TraceNetFramework without MenuId, so the example item prints +
                // `Open` (0/1) [open].
                string line = $"+ `{item.DisplayText}` ({item.Index}/{item.Id})";

                // There is no Bitmap branch here, so items that carry only a managed Bitmap show
                // no image marker.
                if (item.BitmapHandle != IntPtr.Zero)
                {
                    line += $" HBITMAP({item.BitmapHandle})";
                }

                if (item.State != MFS.MFS_ENABLED)
                {
                    line += $" {item.State}";
                }

                if (item.Type != MFT.MFT_STRING)
                {
                    line += $" {item.Type}";
                }

                if (!string.IsNullOrWhiteSpace(item.Verb))
                {
                    line += $" [{item.Verb}]";
                }

                writer.WriteLine(line);

                TraceNetCore(item.Items, indent + 1, writer);
            }
        }
    }
}

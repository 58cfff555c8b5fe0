/*
 * Builds the drop context-menu entries and runs the chosen drop command. Initialize records the
 * folder path, the dropped file paths and a move flag read from the data object. QueryContextMenu
 * asks a service from _dcServiceFactory for the folder's cloud id and its drop commands, wraps
 * each command as a ToolStripMenuItem cached by position and by name, and inserts the items into
 * the native menu. InvokeCommand maps the shell's verb or offset back to a cached item and clicks
 * it, which runs the command on a background task. ApiException from the service is swallowed, and
 * an empty or default result is used instead.
 */
using Autodesk.DesktopConnector.API;
using Autodesk.DesktopConnector.API.Contracts;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.DesktopConnectorAPIClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Vanara.PInvoke;
using static Vanara.PInvoke.Shell32;
using static Vanara.PInvoke.User32;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Melvitia.ShellExtensions.DragDropHandler
{
    internal interface IDragDropHandler
    {
        string FolderPath { get; }

        IEnumerable<string> SelectedItemPaths { get; }

        void Initialize(IntPtr pidlFolder, IntPtr pDataObj, IntPtr hKeyProgId);

        HRESULT QueryContextMenu(
            HMENU hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

        HRESULT InvokeCommand(in CMINVOKECOMMANDINFOEX pici);
    }

    internal static class DragDropHandlerStaticServiceProvider
    {
        /// <summary>
        /// Wires the concrete wrappers, service factory and task factory together; it runs once,
        /// when the static property below is initialized.
        /// </summary>
        private static IDragDropHandler CreateDragDropHandler()
        {
            var user32 = new Interop.User32Wrapper();
            var interopHelper = new DragDropInteropHelper(new Interop.Shell32Wrapper(), user32);

            var dcServiceFactory = new DesktopConnectorServiceFactory();
            return new DragDropHandlerImpl(interopHelper, dcServiceFactory, new TaskFactory());
        }

        /// <summary>
        /// One instance for the process, so FolderPath, SelectedItemPaths and both caches are
        /// shared by every handler made through the parameterless constructor.
        /// </summary>
        public static IDragDropHandler DragDropHandler { get; } = CreateDragDropHandler();
    }

    internal sealed class DragDropHandlerImpl : IDragDropHandler
    {
        private readonly IDragDropInteropHelper _interopHelper;
        private readonly IDesktopConnectorServiceFactory _dcServiceFactory;
        private readonly ITaskFactory _taskFactory;

        /// <summary>
        /// Items in creation order; a shell command offset is used as an index into this list.
        /// </summary>
        private readonly List<ToolStripItem> _indexedItems;
        /// <summary>
        /// Items keyed by their Name, which is the command name; a later item with the same name
        /// replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, ToolStripItem> _verbsToItems;

        /// <summary>
        /// Set from the data object's preferred drop effect and read when a menu item's click runs,
        /// not when the item was built.
        /// </summary>
        private bool _moveSourceFiles;


        public DragDropHandlerImpl(
            IDragDropInteropHelper helper,
            IDesktopConnectorServiceFactory dcServiceFactory,
            ITaskFactory taskFactory)
        {
            _interopHelper = helper;
            _dcServiceFactory = dcServiceFactory;
            _taskFactory = taskFactory;

            _indexedItems = new List<ToolStripItem>();
            _verbsToItems = new Dictionary<string, ToolStripItem>();

            FolderPath = string.Empty;
            SelectedItemPaths = Array.Empty<string>();
        }

        public string FolderPath { get; private set; }
        public IEnumerable<string> SelectedItemPaths { get; private set; }

        /// <summary>
        /// A null folder pidl gives an empty path without calling into the shell.
        /// </summary>
        private string GetFolderPath(PIDL pidlFolder)
            => pidlFolder == (PIDL)IntPtr.Zero ? string.Empty :_interopHelper.GetFolderPath(pidlFolder);

        private void ReadDataObject(IntPtr pDataObj)
        {
            // With no data object, the SelectedItemPaths and move flag from before are kept
            // unchanged.
            if (pDataObj == IntPtr.Zero)
            {
                return;
            }

            var comDataObject = (IDataObject)Marshal.GetObjectForIUnknown(pDataObj);

            SelectedItemPaths = _interopHelper.GetFileList(comDataObject);
            _moveSourceFiles = _interopHelper.IsMoveOperation(comDataObject);
        }

        public void Initialize(IntPtr pidlFolder, IntPtr pDataObj, IntPtr hKeyProgId)
        {
            // Wraps the shell's pidl without copying it or taking ownership of it.
            FolderPath = GetFolderPath(new PIDL(pidlFolder, false, false));
            ReadDataObject(pDataObj);
        }

        public HRESULT QueryContextMenu(
            HMENU hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags)
        {
            // With CMF_DEFAULTONLY the shell wants only the default verb, so no entries are added
            // and the returned code is 0.
            if (uFlags.HasFlag(CMF.CMF_DEFAULTONLY))
            {
                return DragDropInteropHelper.ReturnSuccess(0, 0);
            }

            return BuildContextMenu(hmenu, indexMenu, idCmdFirst);
        }

        public HRESULT InvokeCommand(in CMINVOKECOMMANDINFOEX pici)
        {
            var commandInvoke = pici;
            // lpVerbW is read only when the structure has the full CMINVOKECOMMANDINFOEX size and
            // CMIC_MASK_UNICODE is set.
            var isUnicodeInvokeCommand =
                commandInvoke.cbSize == Marshal.SizeOf(typeof(CMINVOKECOMMANDINFOEX)) &&
                    (commandInvoke.fMask & CMIC.CMIC_MASK_UNICODE) != 0;

            // Non-Unicode call with a string verb: the verb value is converted to int and looked
            // up as an index.
            if (!isUnicodeInvokeCommand && !commandInvoke.lpVerb.IsIntResource)
            {
                if (!TryInvokeCommand((int)commandInvoke.lpVerb))
                {
                    // A failed lookup in any branch throws a COMException carrying E_FAIL instead
                    // of returning that code.
                    Marshal.ThrowExceptionForHR((int)HRESULT.E_FAIL);
                }
            }
            else if (isUnicodeInvokeCommand && !commandInvoke.lpVerb.IsIntResource)
            {
                // Unicode string verbs are matched against the command names in _verbsToItems.
                if (!TryInvokeCommand(commandInvoke.lpVerbW))
                {
                    Marshal.ThrowExceptionForHR((int)HRESULT.E_FAIL);
                }
            }
            else
            {
                // An integer verb is the offset from idCmdFirst, which is the item's position in
                // _indexedItems.
                if (!TryInvokeCommand(commandInvoke.lpVerb.id))
                {
                    Marshal.ThrowExceptionForHR((int)HRESULT.E_FAIL);
                }
            }

            return HRESULT.S_OK;
        }

        HRESULT IDragDropHandler.InvokeCommand(in CMINVOKECOMMANDINFOEX pici)
        {
            return InvokeCommand(in pici);
        }

        private static void ExecuteItemClick(ToolStripItem item)
        {
            item.PerformClick();
        }

        private bool TryInvokeCommand(int index)
        {
            // Offsets outside the items of the latest menu build report failure.
            if (index < 0 || index >= _indexedItems.Count)
            {
                return false;
            }

            ExecuteItemClick(_indexedItems[index]);

            return true;
        }

        private bool TryInvokeCommand(string verb)
        {
            // Null or unknown verbs fail without clicking anything.
            if (verb == null || !_verbsToItems.TryGetValue(verb, out var item))
            {
                return false;
            }

            ExecuteItemClick(item);

            return true;
        }

        private HRESULT BuildContextMenu(HMENU hmenu, uint indexMenu, uint idCmdFirst)
        {
            // ToArray runs the service lookup once; Any and the loop then reuse the materialized
            // items.
            var toolStripMenuItems = CreateToolStripMenuItems().ToArray();

            if (!toolStripMenuItems.Any())
            {
                return DragDropInteropHelper.ReturnSuccess(0, 0);
            }

            var currentIdCmd = idCmdFirst;

            foreach (var menuItem in toolStripMenuItems)
            {
                // Items the native insert rejects do not use up an id, so the assigned ids stay
                // contiguous from idCmdFirst.
                if (_interopHelper.InsertMenuItem(hmenu, indexMenu, currentIdCmd, menuItem))
                {
                    ++currentIdCmd;
                }
            }

            if (currentIdCmd != idCmdFirst)
            {
                // Makes the item with id idCmdFirst, the first inserted entry, the menu's default
                // item.
                _interopHelper.SetMenuDefaultItem(hmenu, menuitemInfo => menuitemInfo.wID == idCmdFirst);
            }

            // The code field is currentIdCmd - idCmdFirst + 1. For example, two items inserted
            // from id 100 leave currentIdCmd at 102, so the result carries 3.
            return DragDropInteropHelper.ReturnSuccess(0, currentIdCmd - idCmdFirst + 1);
        }

        private IEnumerable<ToolStripMenuItem> CreateToolStripMenuItems()
        {
            // Only the positional list is reset for each build; the name map keeps entries from
            // earlier builds.
            _indexedItems.Clear();

            return IgnoreApiExceptions<IEnumerable<ToolStripMenuItem>>(() =>
            {
                IItemId cloudFolderId;

                using (var dcService = _dcServiceFactory.Create())
                {
                    cloudFolderId = dcService.GetCloudItemId(FolderPath);

                    // A folder with no cloud id gets no menu entries.
                    if (cloudFolderId == null)
                    {
                        return Array.Empty<ToolStripMenuItem>();
                    }

                    // The Select is lazy: each command becomes a menu item, and is cached, only
                    // when the sequence is enumerated.
                    var itemsForCommand =
                        dcService.GetDropCommands(cloudFolderId, SelectedItemPaths)
                            .Select(c => CreateAndCacheMenuItemForCommand(c, cloudFolderId));

                    // AddRange enumerates the query while dcService is still open; returning the
                    // query itself would run it after disposal.
                    var itemList = new List<ToolStripMenuItem>();

                    itemList.AddRange(itemsForCommand);
                    
                    return itemList;
                }
            }, Array.Empty<ToolStripMenuItem>());
        }

        private ToolStripMenuItem CreateAndCacheMenuItemForCommand(ICommand command, IItemId cloudFolderId)
        {
            var menuItem = CreateMenuItemForCommand(command, cloudFolderId, SelectedItemPaths);
            CacheMenuItemInfo(menuItem);
            return menuItem;
        }

        private ToolStripMenuItem CreateMenuItemForCommand(
            ICommand command, IItemId cloudFolderId, IEnumerable<string> selectedItemsPaths)
        {
            var menuItem = new ToolStripMenuItem()
            {
                Text = command.Name,
                Name = command.Name,
                Tag = null,
            };

            // The handler is an async delegate on a void event, so PerformClick returns at the
            // first await that is not yet complete. The command then runs on a task with a fresh
            // service, and any ApiException it raises is ignored.
            menuItem.Click += async delegate
            {
                await _taskFactory.Run(() =>
                    IgnoreApiExceptions(() =>
                    {
                        using (var dcService = _dcServiceFactory.Create())
                        {
                            // Uses the command, folder id and paths captured at build time, but
                            // the value of _moveSourceFiles at the moment the click runs.
                            dcService.ExecuteDropCommandWithMoveEffect(
                                command, cloudFolderId, selectedItemsPaths, _moveSourceFiles);
                        }
                    })).ConfigureAwait(false);
            };

            return menuItem;
        }

        private void CacheMenuItemInfo(ToolStripMenuItem menuItem)
        {
            _indexedItems.Add(menuItem);

            // create verb -> tool strip item mapping
            _verbsToItems[menuItem.Name] = menuItem;
        }

        /// <summary>
        /// Runs f and returns defaultReturnValue when it throws an exception matched by the
        /// ApiException filter.
        /// </summary>
        private static T IgnoreApiExceptions<T>(Func<T> f, T defaultReturnValue)
            => f.IgnoreExceptions(ex => ex is ApiException, defaultReturnValue);

        /// <summary>
        /// Adapts the action to a function with a true fallback and discards the result.
        /// </summary>
        private static void IgnoreApiExceptions(Action a) => IgnoreApiExceptions(a.ToFunc(), true);
    }
}

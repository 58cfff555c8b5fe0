/*
 * Wraps a native shell view COM object and exposes its folder, browser, tree control, view
 * settings, columns and commands to managed callers. Static members either wrap an existing
 * object, enumerate views through the ShellWindows COM object or the running object table, or open
 * a folder and select items through SHOpenFolderAndSelectItems. Instance members cast the wrapped
 * IShellView to an optional interface (IFolderView, IColumnManager, IShellView2, IContextMenuSite
 * and others) at the moment they are used. When that interface is absent they return null, an
 * empty list or an error code. Most commands take a throwOnError flag; when it is false, the
 * HRESULT is returned instead of thrown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;
using r = ShellN;
using System.Windows.Interop;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// Instances come only from the internal constructor, reached through FromNativeObject,
    /// DesktopView, Windows and DialogWindows.
    /// </summary>
    public class View
    {
        /// <summary>
        /// Passed to DynamicComObject.Create by DesktopView and Windows to obtain the shell windows
        /// collection.
        /// </summary>
        internal static readonly Guid CLSID_ShellWindows = new Guid("9ba05972-f6a8-11cf-a442-00a0c90a8f39");

        internal IShellView _view;
        /// <summary>
        /// Null when the view does not implement IShellView2; SelectItem then ignores any requested
        /// position.
        /// </summary>
        internal IShellView2 _view2;
        /// <summary>
        /// Zero means no id was assigned, so ProcessId derives the id from the view window on each
        /// read.
        /// </summary>
        private int _processId;
        /// <summary>
        /// Not readonly because the ProcessId setter replaces it, so a later Process read loads the
        /// newly assigned id.
        /// </summary>
        private Lazy<Process> _process;
        /// <summary>
        /// Filled on the first Columns read with CM_ENUM_ALL and errors suppressed, then kept;
        /// later changes made through SetVisibleColumns do not refresh it.
        /// </summary>
        private readonly Lazy<List<ShellColumn>> _columns;

        /// <summary>
        /// Tries the cases in this order: already a View, then a raw IShellView (a new wrapper on
        /// each call), then a browser's View, then a folder view's View. A null argument or an
        /// object matching none of them gives null.
        /// </summary>
        public static View FromNativeObject(object obj)
        {
            var view = obj as View;
            if (view != null) return view;

            var nativeShellView = obj as IShellView;
            if (nativeShellView != null) return new View(nativeShellView);

            var browser = callback.ShellBoost.Core.WindowsShell.Browser.FromNativeObject(obj);
            if (browser != null) return browser.View;

            var folderView = callback.ShellBoost.Core.WindowsShell.FolderView.FromNativeObject(obj);
            if (folderView != null) return folderView.View;

            return null;
        }

        /// <param name="idList">The IdList of the folder (or the item with <see cref="OFASI.OFASI_OPENFOLDER"/>) to be opened.</param>
        public static int Open(IWithIdList idList, OFASI options = OFASI.OFASI_NONE, bool throwOnError = true)
        {
            if (idList == null) throw new ArgumentNullException(nameof(idList));
            // A single id list goes through the multi-item overload, which treats OFASI_OPENFOLDER
            // with one child specially.
            return OpenAndSelect(new[] { idList }, options, throwOnError);
        }

        public static int Open(IntPtr pidl, OFASI options = OFASI.OFASI_NONE, bool throwOnError = true)
        {
            // A zero pointer is rejected here rather than being passed on as an empty id list.
            if (pidl == IntPtr.Zero) throw new ArgumentException(null, nameof(pidl));
            return OpenAndSelect(new[] { pidl }, options, throwOnError);
        }

        public static int OpenAndSelect(IEnumerable<IntPtr> children, OFASI options = OFASI.OFASI_NONE, bool throwOnError = true)
        {
            if (children == null) throw new ArgumentNullException(nameof(children));
            // Pointers are wrapped lazily; the next overload's ToArray is what enumerates them.
            return OpenAndSelect(children.Select(p => ShellItemIdList.FromPointer(p)), options, throwOnError);
        }

        public static int OpenAndSelect(
            IEnumerable<IWithIdList> children,
            OFASI options = OFASI.OFASI_NONE,
            bool throwOnError = true)
        {
            if (children == null) throw new ArgumentNullException(nameof(children));
            var childrenArray = children.ToArray();
            // With OFASI_OPENFOLDER and exactly one item, that item is passed both as the folder
            // and as its only child, so the item itself is opened and no common parent is
            // computed.
            if (options.HasFlag(OFASI.OFASI_OPENFOLDER))
            {
                if (childrenArray.Length == 1) 
                    return childrenArray[0].WithPointer(p => OpenAndSelect(p, new[] { p }, options, throwOnError));
            }
            // For two files in the same directory the common parent is that directory, and both
            // files are then selected in it; items with no common parent raise ArgumentException.
            ShellItemIdList commonParent = childrenArray.GetCommonParent();
            if (commonParent == null) throw new ArgumentException(null, nameof(children));
            // The pointers are only valid inside the WithPointer and WithPointers callbacks, so
            // the native call has to finish within them.
            return commonParent.WithPointer(p => children.WithPointers(ps => OpenAndSelect(p, ps, options, throwOnError)));
        }

        private static int OpenAndSelect(IntPtr pidl, IEnumerable<IntPtr> children, OFASI options, bool throwOnError)
        {
            // Strips __OPENMULTITAB from whatever the caller passed before the options reach the
            // native call.
            options &= ~OFASI.__OPENMULTITAB;
            var childrenArray = children != null ? children.ToArray() : null;
            // A null or empty child list is sent as count 0 with a null array, which opens the
            // folder with nothing selected.
            if (childrenArray == null || childrenArray.Length == 0)
                return ShellN.Extensions.SHOpenFolderAndSelectItems(pidl, 0, null, options).ThrowOnError(throwOnError);
            else
                return ShellN.Extensions.SHOpenFolderAndSelectItems(pidl, childrenArray.Length, childrenArray, options).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// When no browser is supplied, one is looked up from the view. Browser and
        /// NamespaceTreeControl stay null when they cannot be obtained.
        /// </summary>
        internal View(IShellView view, IShellBrowser browser = null)
        {
            // The lambda reads ProcessId on the first Process access, not at construction, so an
            // id assigned before that read is used.
            _process = new Lazy<Process>(() => ShellContext.LoadProcess(ProcessId));
            
            browser = browser ?? callback.ShellBoost.Core.WindowsShell.Browser.FromView(view);
            if (browser != null)
            {
                Browser = new Browser(browser);
            }

            // The interface GUID serves as both the service id and the interface id. The HRESULT
            // is not checked; only a null result is.
            var serviceProvider = browser as ShellN.IServiceProvider;
            if (serviceProvider != null)
            {
                object treeControlObj;
                serviceProvider.QueryService(typeof(INameSpaceTreeControl).GUID, typeof(INameSpaceTreeControl).GUID, out treeControlObj);
                var namespaceTreeControl = treeControlObj as INameSpaceTreeControl;
                if (namespaceTreeControl != null)
                {
                    NamespaceTreeControl = new NamespaceTreeControl(namespaceTreeControl);
                }
            }

            _view = view;
            _view2 = view as IShellView2;
            // throwOnError is false so that Columns gives an empty list instead of throwing when
            // the view has no IColumnManager.
            _columns = new Lazy<List<ShellColumn>>(() => GetColumns(CM_ENUM_FLAGS.CM_ENUM_ALL, throwOnError: false));
        }
        
        [Browsable(false)]
        public object NativeObject => _view;
        
        [ShellBrowsable("ObjectEditor")]
        public NamespaceTreeControl NamespaceTreeControl { get; }
        
        [ShellBrowsable("ObjectEditor")]
        public Browser Browser { get; }

        public int ProcessId
        {
            // Without an assigned id, the owner process of the view window is looked up again on
            // every read.
            get { return _processId != 0 ? _processId : WindowsUtilities.GetWindowProcessId(Hwnd); }
            internal set
            {
                // Setting the same value keeps the existing Lazy, so an already loaded Process is
                // not reloaded.
                if (_processId == value) return;
                _processId = value;
                _process = new Lazy<Process>(() => ShellContext.LoadProcess(ProcessId));
            }
        }

        /// <summary>
        /// The first read calls ShellContext.LoadProcess with the current ProcessId; later reads
        /// return that same value until ProcessId changes.
        /// </summary>
        public Process Process => _process.Value;

        [ShellBrowsable("ObjectEditor")]
        public Folder Folder
        {
            get
            {
                // Follows IFolderView, then GetFolder, then IPersistFolder2, then GetCurFolder. A
                // missing interface, an error or a zero pidl at any step gives null.
                var folderView = _view as IFolderView;
                if (folderView == null) return null;

                object o;
                folderView.GetFolder(typeof(IShellFolder).GUID, out o);
                var shellFolder = o as IShellFolder;
                if (shellFolder == null) return null;

                var folder = shellFolder as IPersistFolder2;
                if (folder == null) return null;

                IntPtr pidlPointer;
                // The pidl comes from the callee and is freed in the finally block, whether
                // FromIDList returns or throws. A resulting item that is not a Folder gives null.
                if (folder.GetCurFolder(out pidlPointer).IsError || pidlPointer == IntPtr.Zero) return null;
                try
                {
                    return Item.FromIDList(pidlPointer) as Folder;
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pidlPointer);
                }
            }
        }

        [ShellBrowsable("ObjectEditor")]
        public CoreShellFolder CoreShellFolder
        {
            get
            {
                // Takes the same path as Folder up to the IShellFolder but wraps it directly, so
                // no pidl is allocated.
                var folderView = _view as IFolderView;
                if (folderView == null) return null;

                object o;
                folderView.GetFolder(typeof(IShellFolder).GUID, out o);
                var shellFolder = o as IShellFolder;
                if (shellFolder == null) return null;

                return new CoreShellFolder(shellFolder);
            }
        }
        
        [ShellBrowsable("ObjectEditor")]
        public FolderView FolderView
        {
            get
            {
                // A new FolderView wrapper is created on each read.
                var folderView = _view as IFolderView;
                if (folderView == null) return null;
                return new FolderView(_view, folderView);
            }
        }

        public FOLDERVIEWMODE FolderViewMode
        {
            get
            {
                // FolderViewMode and FolderFlags each call GetCurrentInfo on every read, so they
                // always report the current settings.
                FOLDERSETTINGS folderSettings;
                _view.GetCurrentInfo(out folderSettings);
                return folderSettings.ViewMode;
            }
        }

        public FOLDERFLAGS FolderFlags
        {
            get
            {
                FOLDERSETTINGS folderSettings;
                _view.GetCurrentInfo(out folderSettings);
                return folderSettings.fFlags;
            }
        }

        public Guid? FolderType
        {
            get
            {
                // Null both when the view lacks IFolderType and when GetFolderType returns an
                // error.
                var folderType = _view as IFolderType;
                if (folderType == null) return null;
                Guid folderTypeId;
                if (folderType.GetFolderType(out folderTypeId).IsError) return null;
                return folderTypeId;
            }
        }

        [Browsable(false)]
        public VisualProperties VisualProperties
        {
            get
            {
                var visualProperties = _view as IVisualProperties;
                if (visualProperties == null) return null;
                return new VisualProperties(visualProperties);
            }
        }

        public IntPtr Hwnd
        {
            get
            {
                // The HRESULT of GetWindow is not checked.
                IntPtr hwnd;
                _view.GetWindow(out hwnd);
                return hwnd;
            }
        }

        public IReadOnlyList<ShellColumn> Columns => _columns.Value;

        /// <summary>
        /// Not cached, unlike Columns; each read queries the view again for CM_ENUM_VISIBLE.
        /// </summary>
        public IReadOnlyList<ShellColumn> VisibleColumns =>
            GetColumns(CM_ENUM_FLAGS.CM_ENUM_VISIBLE, throwOnError: false);

        /// <summary>
        /// Walks up the parent chain and returns the first window whose class name is exactly
        /// "CabinetWClass", or IntPtr.Zero when none matches.
        /// </summary>
        public static IntPtr GetOwnerViewHandle(IntPtr windowHandle)
        {
            return WindowsUtilities
                .EnumerateParentWindows(windowHandle)
                .FirstOrDefault(w => WindowsUtilities.GetWindowClass(w) == "CabinetWClass");
        }

        public static View DesktopView
        {
            get
            {
                // Asks the ShellWindows object for a window with the given arguments, then gets
                // the top-level browser service and its active view. Any exception from
                // FindWindowSW gives null.
                dynamic shellWindows = DynamicComObject.Create(CLSID_ShellWindows, true);
                var browserIndex = 0;
                var loc = (object)0;
                var unused = new object();
                DynamicComObject desktopWindow;
                try
                {
                    // browserIndex is passed by reference as the COM signature requires; the
                    // location is a boxed zero.
                    desktopWindow = (DynamicComObject)shellWindows.FindWindowSW(loc, unused, 8, ref browserIndex, 1 /* SWFO_NEEDDISPATCH */);
                }
                catch
                {
                    return null;
                }

                var serviceProvider = desktopWindow.NativeObject as ShellN.IServiceProvider;
                if (serviceProvider == null) return null;
                object shellBrowserRef;
                // The QueryService HRESULT is not checked, and the result is cast directly rather
                // than with "as" as in Windows.
                serviceProvider.QueryService(ShellN.Extensions.SID_STopLevelBrowser, typeof(IShellBrowser).GUID, out shellBrowserRef);
                var shellBrowser = (IShellBrowser)shellBrowserRef;
                if (shellBrowser == null) return null;

                IShellView shellView;
                shellBrowser.QueryActiveShellView(out shellView);
                if (shellView == null) return null;
                // The browser is passed explicitly, so the constructor does not look it up from
                // the view.
                return new View(shellView, shellBrowser);
            }
        }

        public static IEnumerable<View> DialogWindows
        {
            get
            {
                // Each object published in the running object table that yields an IShellView
                // becomes a View. Its process id is taken from the table entry rather than from
                // the view window.
                foreach (var x in ShellN.RunningObjectTable.EnumerateShellBoostPublicObjects())
                {
                    var shellView = x.GetObject<IShellView>();
                    if (shellView == null) continue;
                    var view = View.FromNativeObject(shellView);
                    if (view == null) continue;
                    // Assigning the id also resets the lazy Process so that it loads this process.
                    view.ProcessId = x.ProcessId;
                    yield return view;
                }
            }
        }
        
        public static IEnumerable<View> Windows
        {
            get
            {
                // The iterator is lazy: the collection is created and its Count read only when
                // enumeration starts, and that count is fixed for the loop.
                dynamic shellWindows = DynamicComObject.Create(CLSID_ShellWindows, true);
                var count = shellWindows.Count;
                for (var i = 0; i < count; i++)
                {
                    var window = (DynamicComObject)shellWindows.Item(i);
                    if (window == null) continue;
                    // Direct cast: the null check below covers a null NativeObject, while an
                    // object that is not an IServiceProvider throws.
                    var serviceProvider = (ShellN.IServiceProvider)window.NativeObject;
                    if (serviceProvider == null) continue;
                    object shellBrowserRef;
                    serviceProvider.QueryService(ShellN.Extensions.SID_STopLevelBrowser,
                        typeof(IShellBrowser).GUID, out shellBrowserRef);
                    var shellBrowser = shellBrowserRef as IShellBrowser;
                    if (shellBrowser == null) continue;

                    IShellView shellView;
                    shellBrowser.QueryActiveShellView(out shellView);
                    if (shellView == null) continue;
                    // Windows without a top-level browser or an active view are skipped silently.
                    yield return new View(shellView, shellBrowser);
                }
            }
        }


        #region Columns

        /// <summary>
        /// Reads the column count, then the property keys, then the info for each key. With
        /// throwOnError false, failed calls do not stop the loop, so a failed GetColumnInfo still
        /// adds a column built from the default-initialized struct.
        /// </summary>
        private List<ShellColumn> GetColumns(CM_ENUM_FLAGS flags, bool throwOnError)
        {
            var columns = new List<ShellColumn>();

            var cm = _view as IColumnManager;
            if (cm == null)
            {
                if (throwOnError) throw new NotSupportedException();
                return columns;
            }

            int columnCount;
            cm.GetColumnCount(flags, out columnCount).ThrowOnError(throwOnError);
            if (columnCount > 0)
            {
                // The key array is sized exactly to the reported count, which is also passed as
                // the buffer length.
                var propertyKeys = new PropertyKey[columnCount];
                cm.GetColumns(flags, propertyKeys, propertyKeys.Length).ThrowOnError(throwOnError);
                for (int i = 0; i < propertyKeys.Length; i++)
                {
                    CM_COLUMNINFO columnInfo = new CM_COLUMNINFO();
                    // The native call uses cbSize and dwMask to know the struct layout and which
                    // fields to fill.
                    columnInfo.cbSize = Marshal.SizeOf<CM_COLUMNINFO>();
                    columnInfo.dwMask = CM_MASK.CM_MASK_WIDTH | CM_MASK.CM_MASK_DEFAULTWIDTH |
                                        CM_MASK.CM_MASK_IDEALWIDTH | CM_MASK.CM_MASK_NAME | CM_MASK.CM_MASK_STATE;
                    cm.GetColumnInfo(ref propertyKeys[i], ref columnInfo).ThrowOnError(throwOnError);

                    var column = new ShellColumn(propertyKeys[i]);
                    column.DefaultWidth = columnInfo.uDefaultWidth;
                    column.IdealWidth = columnInfo.uIdealWidth;
                    column.Name = columnInfo.wszName;
                    column.State = columnInfo.dwState;
                    column.Width = columnInfo.uWidth;
                    // Cleared after all setters, so a column freshly read from the view starts out
                    // unchanged.
                    column.HasChanged = false;
                    columns.Add(column);
                }
            }

            return columns;
        }

        /// <summary>
        /// A view without IContextMenuSite gives the E_NOINTERFACE code even when throwOnError is
        /// true. A null position is sent as a default POINT (0,0).
        /// </summary>
        public int DoContextMenuPopup(
            object contextMenu, CMF flags = CMF.CMF_NORMAL, POINT? position = null,
            bool throwOnError = true)
        {
            if (contextMenu == null) throw new ArgumentNullException(nameof(contextMenu));
            var site = _view as IContextMenuSite;
            if (site == null) return unchecked((int)0x80004002 /* The interface is not supported */);

            return site.DoContextMenuPopup(contextMenu, flags, position.GetValueOrDefault()).ThrowOnError(throwOnError);
        }
        #endregion
        
        #region Commands
        public int SetAccessibleName(string name, bool throwOnError = true)
            => ShellUtilities.SetAccessibleName(_view, name, throwOnError);

        /// <summary>
        /// Asks the native view to refresh; the HRESULT is thrown or returned according to
        /// throwOnError.
        /// </summary>
        public int Refresh(bool throwOnError = true)
            => _view.Refresh().ThrowOnError(throwOnError);

        /// <summary>
        /// Deselects all items.
        /// </summary>
        public int DeselectAllItems(bool throwOnError = true)
            => SelectItem(IntPtr.Zero, SVSIF.SVSI_DESELECTOTHERS, throwOnError: throwOnError);

        /// <summary>
        /// Only the last id of the item is used, because the view selects items relative to its own
        /// folder. A null item passes IntPtr.Zero with the given flags.
        /// </summary>
        public int SelectItem(Item item, SVSIF flags = SVSIF.SVSI_SELECT,
            POINT? newPosition = null, bool throwOnError = true)
        {
            if (item == null) return SelectItem(IntPtr.Zero, flags, newPosition, throwOnError);
            var idList = new ShellItemIdList(item.IdList.Last);
            return SelectItem(idList, flags, newPosition, throwOnError);
        }

        public int SelectItem(ShellItemIdList idList, SVSIF flags = SVSIF.SVSI_SELECT,
            POINT? newPosition = null, bool throwOnError = true)
        {
            if (idList == null) return SelectItem(IntPtr.Zero, flags, newPosition, throwOnError);
            // The copied pidl lives in ComMemory and is released when the using block ends, after
            // the native call returns.
            using (var pidl = new ComMemory(idList.CopyToPointer()))
            {
                return SelectItem(pidl.Pointer, flags, newPosition, throwOnError);
            }
        }

        public int SelectItem(IntPtr pidl, SVSIF flags = SVSIF.SVSI_SELECT,
            POINT? newPosition = null, bool throwOnError = true)
        {
            // A position is honoured only through IShellView2. Without it the position is dropped
            // and a plain SelectItem is done.
            if (newPosition != null && _view2 != null)
            {
                // The POINT is copied into native memory that stays valid only during the call.
                using (var position = new ComMemory(newPosition.Value))
                {
                    return _view2.SelectAndPositionItem(pidl, flags, position.Pointer).ThrowOnError(throwOnError);
                }
            }
            return _view.SelectItem(pidl, flags).ThrowOnError(throwOnError);
        }

        /// <summary>
        /// A null sequence is a no-op returning 0. SetColumns fixes the set and order of visible
        /// columns, then each column's info is applied. The first nonzero per-column code is
        /// returned: for codes 0, A, B the result is A.
        /// </summary>
        public int SetVisibleColumns(IEnumerable<ShellColumn> columns, bool throwOnError = true)
        {
            if (columns == null) return 0;
            var cm = _view as IColumnManager;
            if (cm == null)
            {
                if (throwOnError) throw new NotSupportedException();
                // Without an IColumnManager, ERROR_NOT_SUPPORTED is returned instead of an HRESULT
                // when not throwing.
                return ShellUtilities.ERROR_NOT_SUPPORTED;
            } 

            var columnsArray = columns.ToArray();
            var propertyKeys = columnsArray.Select(c => c.PropertyKey).ToArray();
            
            var hr = cm.SetColumns(propertyKeys, propertyKeys.Length);
            // A failure of SetColumns stops the method before any per-column info is written.
            if (hr.IsError) return hr.ThrowOnError(throwOnError);

            var exitCode = 0;
            for (var i = 0; i < propertyKeys.Length; i++)
            {
                var exitCode2 = SetColumn(cm, columnsArray[i]).ThrowOnError(throwOnError);
                if (exitCode2 != 0 && exitCode == 0)
                {
                    exitCode = exitCode2;
                }
            }

            return exitCode;
        }

        /// <summary>
        /// CM_MASK_NAME is added only for a non-null Name, so a null name leaves the view's
        /// existing column name untouched.
        /// </summary>
        private HRESULT SetColumn(IColumnManager cm, ShellColumn column)
        {
            var columnInfo = new CM_COLUMNINFO();
            columnInfo.cbSize = Marshal.SizeOf<CM_COLUMNINFO>();
            columnInfo.dwMask = CM_MASK.CM_MASK_WIDTH | CM_MASK.CM_MASK_DEFAULTWIDTH | CM_MASK.CM_MASK_IDEALWIDTH |
                                CM_MASK.CM_MASK_STATE;
            if (column.Name != null) columnInfo.dwMask |= CM_MASK.CM_MASK_NAME;
            columnInfo.dwState = column.State;
            columnInfo.uDefaultWidth = column.DefaultWidth;
            columnInfo.uIdealWidth = column.IdealWidth;
            columnInfo.uWidth = column.Width;
            columnInfo.wszName = column.Name;

            // Copied to a local because a property cannot be passed by ref.
            var propertyKey = column.PropertyKey;
            return cm.SetColumnInfo(ref propertyKey, ref columnInfo);
        }

        /// <summary>
        /// A column not yet visible is appended to the end of the visible set. An existing one has
        /// only its info updated, keeping its position.
        /// </summary>
        public int SetVisibleColumn(ShellColumn column, bool throwOnError = true)
        {
            if (column == null) throw new ArgumentNullException(nameof(column));
            var columns = GetColumns(CM_ENUM_FLAGS.CM_ENUM_VISIBLE, throwOnError);
            // Columns are matched by PropertyKey equality only; the other fields of the argument
            // are not compared.
            var existingColumn = columns.FirstOrDefault(c => c.PropertyKey == column.PropertyKey);
            if (existingColumn == null)
            {
                columns.Add(column);
                return SetVisibleColumns(columns, throwOnError);
            }
            else
            {
                var cm = _view as IColumnManager;
                if (cm == null)
                {
                    if (throwOnError) throw new NotSupportedException();
                    return ShellUtilities.ERROR_NOT_SUPPORTED;
                } 
                return SetColumn(cm, column).ThrowOnError(throwOnError);
            }
        }

        /// <summary>
        /// Gives false when the key is not visible. Otherwise the visible set is rewritten without
        /// that key, and true is returned only when that rewrite gives 0.
        /// </summary>
        public bool RemoveVisibleColumn(PropertyKey key, bool throwOnError = true)
        {
            var columns = GetColumns(CM_ENUM_FLAGS.CM_ENUM_VISIBLE, throwOnError);
            var existingColumn = columns.FirstOrDefault(c => c.PropertyKey == key);
            if (existingColumn == null) return false;
            if (!columns.Remove(existingColumn)) return false;
            return SetVisibleColumns(columns, throwOnError) == 0;
        }

        /// <summary>
        /// Asks the native view to destroy its window; the HRESULT is thrown or returned according
        /// to throwOnError.
        /// </summary>
        public int DestroyViewWindow(bool throwOnError = true)
            => _view.DestroyViewWindow().ThrowOnError(throwOnError);

        public int SaveViewState(bool throwOnError = true)
            => _view.SaveViewState().ThrowOnError(throwOnError);

        /// <summary>
        /// Passes the activation state to the native view unchanged.
        /// </summary>
        public int UIActivate(SVUIA_STATUS state, bool throwOnError = true)
            => _view.UIActivate(state).ThrowOnError(throwOnError);

        /// <summary>
        /// Builds a MSG from the arguments and hands it to the view. A null pt gives coordinates
        /// (0,0), and time defaults to 0.
        /// </summary>
        public int TranslateAccelerator(
            IntPtr hwnd,
            int message,
            IntPtr wParam,
            IntPtr lParam,
            int time = 0,
            POINT? pt = null,
            bool throwOnError = true)
        {
            var msg = new MSG
            {
                message = message,
                hwnd = hwnd,
                wParam = wParam,
                lParam = lParam,
                time = time,
                pt_x = pt.GetValueOrDefault().x,
                pt_y = pt.GetValueOrDefault().y,
            };
            return _view.TranslateAcceleratorW(ref msg).ThrowOnError(throwOnError);
        }

        #endregion
    }
}

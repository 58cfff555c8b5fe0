/*
 * Serves shell-namespace requests that arrive over IPC from a native proxy DLL, turning each
 * request into calls on a subclass's ShellFolder and ShellItem objects. Start picks a NativeProxy,
 * subscribes private handlers to its IpcServer events and starts the server; Stop removes the
 * handlers again. Each handler resolves the incoming ID list through GetItem or GetFolder, which
 * walk parent ID lists down from the root and share a concurrent cache keyed by ID list. Each
 * handler then fills result fields and HResult on the event args. State that spans several calls
 * (enumerators, streams, property stores, menus, item lists, data objects) is parked in IpcCookie
 * under a native cookie and, for most kinds, the client process id. Dictionary commands read keyed
 * values from e.Input, defer decisions to folder and item virtuals or events, and write keyed
 * replies to e.Output.
 */
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WinDrawing = System.Drawing;
using WinShell = callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Abstract base for a namespace server. A subclass must supply the root folder by overriding
    /// GetFolderAsRoot or GetRootFolder, because both return null here and GetFolder then yields
    /// null for every ID list. The instance is bound to one IpcServer by Start and released by Stop
    /// or Dispose.
    /// </summary>
    public abstract class ShellFolderServer : IDisposable
    {
        #region Fields
        /// <summary>
        /// Item cache keyed by ID list equality, shared by every handler thread. Writes go through
        /// AddToCache, which skips them when caching is disabled or the item reports CanBeCached
        /// false. Existing entries are replaced, so the most recently resolved instance wins.
        /// </summary>
        private readonly ConcurrentDictionary<ShellItemIdList, ShellItem> _cacheByIdList = new ConcurrentDictionary<ShellItemIdList, ShellItem>();
        /// <summary>
        /// Timeout value last received from the proxy, taken from the low 16 bits of the FolderInit
        /// command value. It is what the ProxyCacheTimeout getter returns.
        /// </summary>
        private int _effectiveProxyCacheTimeout;
        /// <summary>
        /// Both lazies are thread-safe and evaluated once per process. If the location known folder
        /// cannot be found on first use, null is cached and returned for the rest of the process.
        /// </summary>
        private static readonly Lazy<ShellItemIdList> _rootIdl = new Lazy<ShellItemIdList>(GetRootIdl, true);
        private static readonly Lazy<string> _rootPath = new Lazy<string>(GetRootPath, true);
        /// <summary>
        /// Pending timeout override queued by the ProxyCacheTimeout setter. The next FolderInit
        /// that resolves a folder sends it back in place of the proxy's value and then resets it to
        /// null, so one assignment affects exactly one reply.
        /// </summary>
        private int? _proxyCacheTimeout;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Null until Start runs. The NativeProxy property and Stop both read it, so before Start
        /// there is no proxy and Stop does nothing.
        /// </summary>
        private IpcServer _ipcServer;

        public static string LoadedNativeDllPath
        {
            get
            {
                return NativeProxy.Default.DllPath;
            }
        }

        /// <summary>
        /// This and the static properties that follow read IpcServer.Default, not the IpcServer
        /// this instance picked in Start. They can therefore describe a different proxy than the
        /// one a started instance uses.
        /// </summary>
        public static string Location
        {
            get { return IpcServer.Default.Location; }
        }

        public static string DisplayName
        {
            get { return IpcServer.Default.DisplayName; }
        }

        public static string RefreshButtonText
        {
            get { return IpcServer.Default.RefreshButtonText; }
        }

        public static string BuildConfiguration
        {
            get { return IpcServer.Default.BuildConfiguration; }
        }

        public static string IpcErrorText
        {
            get { return IpcServer.Default.IpcErrorText; }
        }

        public static SFGAO Attributes
        {
            get { return IpcServer.Default.Attributes; }
        }
        public static Guid ProxyId { get { return IpcServer.Default.ProxyId; } }

        public static Guid FolderId { get { return IpcServer.Default.FolderId; } }
        /// <summary>
        /// Looks up the known folder registered under LocationFolderId and returns its parsing
        /// name, or null when no such known folder exists.
        /// </summary>
        public static string LocationFolderParsingName
        {
            get
            {
                Guid k = LocationFolderId;
                KnownFolder o = KnownFolder.Get(k);
                if (o == null)
                    return null;
                return o.ParsingName;
            }
        }

        /// <summary>
        /// Appends the folder's class id in braced form to the location's parsing name. For a
        /// location parsing name P, the result is P followed by a backslash, "::" and
        /// FolderId.ToString("B"). Returns null whenever the location cannot be resolved.
        /// </summary>
        public static string FolderParsingName
        {
            get
            {
                string loc = LocationFolderParsingName;
                if (loc == null)
                    return null;
                return loc + "\\::" + FolderId.ToString("B");
            } 

        }

        public static bool IsImpersonatingClient
        {
            get { return IpcServer.Default.ImpersonateClient; }
        }
        public static Guid LocationFolderId
        {
            get
            {
                return IpcServer.Default.LocationFolderId;
            }
        }

        public static Guid InterfaceId
        {
            get { return IpcServer.Default.InterfaceId; }
        }

        public static Guid TraceId
        {
            get { return IpcServer.Default.TraceId; }
        }

        public static Guid ContextMenuId
        {
            get { return IpcServer.Default.GenericHandlerId; }
        }
        public static Guid GenericHandlerId
        {
            get { return IpcServer.Default.GenericHandlerId; }
        }

        public static Guid LibId
        {
            get { return IpcServer.Default.LibId; }
        }

        /// <summary>
        /// Same string that FolderParsingName builds, but computed once by GetRootPath and kept for
        /// the life of the process.
        /// </summary>
        public static string RootPath
        {
            get { return _rootPath.Value; }
        }

        /// <summary>
        /// ID list parsed from RootPath on first use. It stays null for the process if RootPath was
        /// null at that time.
        /// </summary>
        public static ShellItemIdList RootIdList
        {
            get { return _rootIdl.Value; }
        }

        public static ShellFolderInitializationOptions DefaultFolderInitializationOptions { get; set; }

        /// <summary>
        /// Runs at most once through the Lazy. Reading RootPath here also forces the root-path lazy
        /// to initialize first.
        /// </summary>
        private static ShellItemIdList GetRootIdl()
        {
            string path = RootPath;
            if (path == null)
                return null;
            return ShellUtilities.GetIdList(path, null, false);
        }

        private static string GetRootPath()
        {
            var loc = KnownFolder.Get(ShellFolderServer.LocationFolderId);
            if (loc == null)
                return null;
            return loc.ParsingName + "\\::" + ShellFolderServer.FolderId.ToString("B");
        }

        /// <summary>
        /// Occurs when the <see cref="NativeProxy"/> receives notification from the native proxy Dll
        /// of a change occurring that affects the current user's shell views.
        /// </summary>
        public event EventHandler<NotifyEventArgs> Notify;

        /// <summary>
        /// Occurs when the <see cref="ShellFolderServer"/> is instantiating a new <see cref="ShellFolder"/>.
        /// </summary>
        public event EventHandler<FolderInitEventArgs> FolderInit;

        /// <summary>
        /// The virtual CreatePropertyStore runs before any derived constructor body, so an override
        /// must not depend on fields that the subclass sets in its own constructor. A null store
        /// aborts construction with InvalidOperationException.
        /// </summary>
        protected ShellFolderServer()
        {
            IsCacheEnabled = true;
            RootPropertyStore = CreatePropertyStore();
            if (RootPropertyStore == null)
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets the <see cref="NativeProxy"/> instance that handles communication with the native part of the shell folder.
        /// </summary>
        public NativeProxy NativeProxy { get { return _ipcServer?.Proxy; } }

        /// <summary>
        /// Assigned by Start, which substitutes a default ShellFolderConfiguration when none is
        /// passed in.
        /// </summary>
        public virtual ShellFolderConfiguration Configuration { get; protected set; }

        public bool IsDisposed { get; private set; }

        private bool _isCacheEnabled;
        /// <summary>
        /// Turning caching off clears every entry, so turning it back on starts from an empty
        /// cache. Setting the same value twice returns early and keeps the current contents.
        /// </summary>
        protected bool IsCacheEnabled
        {
            get { return _isCacheEnabled; }
            set
            {
                if (_isCacheEnabled == value)
                    return;
                _isCacheEnabled = value;
                if (!_isCacheEnabled)
                {
                    _cacheByIdList?.Clear();
                }
            }
        }

        protected PropertyStore RootPropertyStore { get; private set; }

        /// <summary>
        /// The getter and setter use different fields. Reading returns the timeout the proxy last
        /// reported. Writing only queues a value for the next FolderInit reply. For example, after
        /// setting 60, the next reply carries 60 in its low 16 bits, while the getter keeps
        /// returning the proxy's own value.
        /// </summary>
        public int ProxyCacheTimeout
        {
            get { return _effectiveProxyCacheTimeout; }
            set { _proxyCacheTimeout = value; }
        }

        /// <summary>
        /// Copied from the cookie field of every FolderInit command.
        /// </summary>
        public long LastProxyCacheCount { get; private set; }

        /// <summary>
        /// Cache options sent on FolderInit when the FolderInit event handler leaves its own
        /// ProxyCacheOptions null.
        /// </summary>
        public virtual ProxyCacheOptions ProxyCacheOptions { get; set; }

        /// <summary>
        /// A 0/1 flag written and read with Interlocked. FolderInit swaps it back to 0, so after
        /// concurrent ClearProxyCache calls exactly one reply carries the clear bit.
        /// </summary>
        private int _clearProxyCache;
        public virtual void ClearProxyCache()
        {
            // Does not immediately clear the cache. The clear occurs once
            // in response to the next command.
            Interlocked.Exchange(ref _clearProxyCache, 1);
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Exposes the concurrent dictionary itself. Writes through this view bypass the
        /// IsCacheEnabled and CanBeCached checks that AddToCache applies.
        /// </summary>
        protected IDictionary<ShellItemIdList, ShellItem> Cache { get { return _cacheByIdList; } }

        protected virtual PropertyStore CreatePropertyStore()
        {
            return new PropertyStore();
        }

        /// <summary>
        /// Builds the root folder. GetFolderAsRoot is tried first and GetRootFolder second; if both
        /// return null, a warning is logged and null is returned, and GetFolder then returns null
        /// too. A root already attached to another server instance is rejected with SHB0035.
        /// </summary>
        private ShellFolder GetRootShellFolderInternal(ShellItemIdList idList)
        {
            ShellFolder root = null;

            root = GetFolderAsRoot(idList);
            if (root == null)
            {
                root = GetRootFolder(idList);
            }

            if (root == null)
            {
                Log(TraceLevel.Warning, "GetRootShellFolder or GetRootFolder methods have returned a null instance.", "GetRootShellFolderInternal");
                return null;
            }

            if (root.FolderServer != null)
            {
                if (root.FolderServer != this)
                    throw new ShellBoostException("SHB0035: Folder is already attached as the root folder of another ShellFolderServer instance.");
            }
            else
            {
                root.FolderServer = this;
            }
            root.IsRoot = true;

            // Missing names are filled in so the root always has a parsing and display name. The
            // parsing name is "::" plus the braced FolderId in upper case.
            if (root.ParsingName == null)
            {
                root.ParsingName = "::" + NativeProxy.FolderId.ToString("B").ToUpperInvariant();
            }

            if (root.DisplayName == null)
            {
                root.DisplayName = NativeProxy.DisplayName;
            }

            // The OR keeps every attribute the root already reports and adds link, folder,
            // has-subfolder and storage-ancestor. The combined value is stored as the
            // System.SFGAOFlags property.
            var attrs = root.Attributes;
            attrs |= SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_FOLDER | SFGAO.SFGAO_HASSUBFOLDER | SFGAO.SFGAO_STORAGEANCESTOR;
            root.SetPropertyValue(WindowsPropertySystem.System.SFGAOFlags, attrs);

            return root;
        }

        protected virtual ShellFolder GetFolderAsRoot(ShellItemIdList idList)
        {
            return null;
        }

        protected virtual RootShellFolder GetRootFolder(ShellItemIdList idList)
        {
            return null;
        }

        /// <summary>
        /// Answers property reads for the namespace root, which arrive with a null ID list. The
        /// root property store is tried first. Only a missing PropSheetClsid gets a built-in fixed
        /// CLSID string; every other missing key returns false.
        /// </summary>
        public virtual bool TryGetRootPropertyValue(PropertyKey key, out object value)
        {
            if (RootPropertyStore.TryGetValue(key, out value))
                return true;
            if (key == PropertyStore.PropSheetClsid)
            {
                value = "{883373c3-bf89-11d1-be35-080036b11a03}";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hook between an incoming Notify command and the Notify event. An override can filter or
        /// alter notifications, but it must call the base method for subscribers to be reached.
        /// </summary>
        protected virtual void PreviewOnNotify(Object sender, NotifyEventArgs e)
        {
            OnNotify(sender, e);
        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed on another thread
        /// between the null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnNotify(Object sender, NotifyEventArgs e)
        {
            var temp = Notify;
            if (temp != null)
                temp(sender, e);
        }

        protected virtual void OnFolderInit(Object sender, FolderInitEventArgs e)
        {
            var temp = FolderInit;
            if (temp != null)
                temp(sender, e);
        }

        /// <summary>
        /// Creates a new instance of a <see cref="ShellFolder"/> from the specified <see cref="ShellItemIdList"/>.
        /// </summary>
        /// <param name="idList">The <see cref="ShellItemIdList"/> identifying the location of the folder to retrieve and instantiate.</param>
        /// <returns>A new instance of a <see cref="ShellFolder"/> identified by the specified <see cref="ShellItemIdList"/>.</returns>
        protected virtual ShellFolder GetFolder(ShellItemIdList idList)
        {
            if (idList == null)
                throw new ArgumentNullException("idList");

            // Try to get from Cache first.
            ShellFolder folder = GetFromCache(idList) as ShellFolder;
            if (folder == null)
            {
                // An ID list whose last ID has IsKnown false is treated as the root. The root is
                // built and cached under that ID list instead of being looked up through a parent.
                if (idList.Last != null && !idList.Last.IsKnown)
                {
                    ShellFolder root = GetRootShellFolderInternal(idList);
                    if (root == null)
                        return null;
                    root.FolderServer = this;
                    folder = root;

                    if (folder == null || folder is EmptyRootShellFolder)
                    {
                        string rootPath = idList.GetPath() ?? idList.ToString();
                        folder = folder ?? new EmptyRootShellFolder(idList);
                    }
                    AddToCache(folder);
                    return folder;
                }

                // A parentless ID list that is not the root is valid only as a terminator, which
                // yields null. Any other parentless list throws InvalidOperationException.
                ShellItemIdList parentIdList = idList.Parent;
                if (parentIdList == null)
                {
                    if (idList.IsTerminator)
                        return null;
                    throw new InvalidOperationException();
                }
                else
                {
                    ShellFolder parent = GetFolder(parentIdList);
                    if (parent == null)
                    {
                        return null;
                    }

                    ShellItemId id = idList.Last;
                    if (id == null)
                        throw new InvalidOperationException();
                    // The as-cast turns a child that exists but is not a folder into null. Nothing
                    // is cached in that case, and null is returned.
                    folder = parent.GetItem(id) as ShellFolder;
                }

                if (folder != null)
                {
                    AddToCache(folder);
                }

            }

            return folder;
        }

        /// <summary>
        /// Resolves any item, folder or not. It checks the cache, then tries GetFolder. For a leaf,
        /// GetFolder returns null, so the last ID is resolved again against the parent folder,
        /// which by then normally comes from the cache. Returns null, without throwing, for a null
        /// list, a list without a last ID or parent, or an unknown child.
        /// </summary>
        protected virtual ShellItem GetItem(ShellItemIdList idList)
        {
            if (idList == null)
                return null;

            // Try to get from Cache first.
            ShellItem item = GetFromCache(idList);
            if (item != null)
                return item;

            item = GetFolder(idList);
            if (item != null)
            {
                AddToCache(item);
                return item;
            }
            ShellItemId id = idList.Last;
            if (id == null)
                return null;

            ShellItemIdList parentIdList = idList.Parent;
            if (parentIdList == null)
                return null;

            ShellFolder parent = GetFolder(parentIdList);
            if (parent == null)
                return null;

            item = parent.GetItem(id);
            if (item != null)
            {
                AddToCache(item);
            }
            return item;
        }

        /// <summary>
        /// Throws only for a null item. When caching is off or the item opts out through
        /// CanBeCached, the call silently does nothing. Otherwise any existing entry for the same
        /// ID list is replaced.
        /// </summary>
        protected virtual void AddToCache(ShellItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (!IsCacheEnabled)
                return;

            if (!item.CanBeCached)
                return;

            _cacheByIdList.AddOrUpdate(item.IdList, item, (k, old) => { return item; });
        }


        /// <summary>
        /// Returns null while caching is disabled, so callers fall through to resolving the item
        /// from its parent again.
        /// </summary>
        protected virtual ShellItem GetFromCache(ShellItemIdList idList)
        {
            if (idList == null)
                throw new ArgumentNullException("idList");

            if (!IsCacheEnabled)
                return null;

            ShellItem item;
            _cacheByIdList.TryGetValue(idList, out item);
            return item;
        }

        /// <summary>
        /// Returns the removed item, or null when nothing was cached under that list or caching is
        /// off.
        /// </summary>
        protected virtual ShellItem RemoveFromCache(ShellItemIdList idList)
        {
            if (idList == null)
                throw new ArgumentNullException("idList");

            if (!IsCacheEnabled)
                return null;

            ShellItem item;
            _cacheByIdList.TryRemove(idList, out item);
            return item;
        }

        /// <summary>
        /// CallerMemberName fills in the calling method's name, so callers normally omit the last
        /// argument.
        /// </summary>
        protected void LogInfo(object value, [CallerMemberName] string methodName = null)
        {
            Log(TraceLevel.Info, value, methodName);
        }

        /// <summary>
        /// Empty by default. Subclasses override it to receive informational messages and warnings,
        /// such as the null-root warning from GetRootShellFolderInternal.
        /// </summary>
        protected virtual void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
        {
        }

        /// <summary>
        /// Writes an entry to the current server's trace logs.
        /// </summary>
        /// <param name="level">The trace event level.</param>
        /// <param name="value">The entry.</param>
        public static void Trace(TraceLevel level, string value)
        {
            IpcServer.Default.Trace(level, value);
        }

        /// <summary>
        /// Set by Initialize. Start uses it to look up a proxy when the configuration gives neither
        /// a proxy nor a DLL path.
        /// </summary>
        internal static string licenseID = null;

        /// <summary>
        /// An explicit DLL path selects the proxy by loading it with AddProxy. Without a path, the
        /// proxy is found by the license id derived from rtk. All remaining parameters are
        /// forwarded unchanged to that proxy's IpcServer.Install.
        /// </summary>
        internal static void Install(string rtk, string dllPath, bool perUserInstallation, string displayName, string namespaceLocation,
            string refreshButtonText, string ipcErrorText, string iconLocation, string ipcFormat, string serverStartCommandLine, string serverStartOperation,
            string serverStartArguments, string serverStartWorkingDirectory, uint serverStartShowOption, uint serverStartTimeToWait,
            uint enumerationBatchSize, ulong attributes)
        {
            NativeProxy proxy;
            if (!string.IsNullOrEmpty(dllPath))
            {
                proxy = NativeProxy.AddProxy(dllPath);
            }
            else
            {
                proxy = NativeProxy.GetByLID(nsoftware.core.KeyCheck.GetLicenseIdAsHex(rtk));
            }
            proxy.IpcServer.Install(rtk,
                perUserInstallation, displayName, namespaceLocation, refreshButtonText, ipcErrorText,
                iconLocation, ipcFormat, serverStartCommandLine, serverStartOperation, serverStartArguments,
                serverStartWorkingDirectory, serverStartShowOption, serverStartTimeToWait, enumerationBatchSize, attributes);
        }

        /// <summary>
        /// Selects the proxy the same way Install does, then forwards only the per-user flag and
        /// custom GUID.
        /// </summary>
        internal static void Uninstall(string rtk,
            string customGUID, string dllPath, bool perUserInstallation)
        {
            NativeProxy proxy;
            if (!string.IsNullOrEmpty(dllPath))
            {
                proxy = NativeProxy.AddProxy(dllPath);
            }
            else
            {
                proxy = NativeProxy.GetByLID(nsoftware.core.KeyCheck.GetLicenseIdAsHex(rtk));
            }
            proxy.IpcServer.Uninstall(perUserInstallation, customGUID);
        }

        /// <summary>
        /// Must run before a Start that depends on license lookup, because it stores the license id
        /// that Start reads. The id is copied into NativeProxy.licenseID only when no DLL path is
        /// given.
        /// </summary>
        internal static void Initialize(string dllPath, string rtk, string prod)
        {
            licenseID = nsoftware.core.KeyCheck.GetLicenseIdAsHex(rtk);
            NativeProxy proxy;
            if (!string.IsNullOrEmpty(dllPath))
            {
                proxy = NativeProxy.AddProxy(dllPath);
            }
            else
            {
                proxy = NativeProxy.GetByLID(licenseID);
                NativeProxy.licenseID = licenseID;
            }

            proxy.IpcServer.InitializeProxy(rtk, prod);
        }

        public void Start()
        {
            Start(null);
        }

        /// <summary>
        /// The proxy is chosen in this order: configuration.NativeProxy, then a proxy loaded from
        /// NativeDllPath (stored back into the configuration so a later Start reuses it), then the
        /// proxy registered under licenseID. Logger and impersonation settings are copied before
        /// the installation check. A missing installation throws SHB0055 before any handler is
        /// subscribed, but after _ipcServer has been assigned.
        /// </summary>
        public virtual void Start(ShellFolderConfiguration configuration)
        {
            if (configuration == null)
            {
                configuration = new ShellFolderConfiguration();
            }
            Configuration = configuration;

            var installer = new Installer() { Configuration = configuration, Logger = configuration.Logger };

            NativeProxy proxy = configuration.NativeProxy;
            if (proxy == null)
            {
                if (configuration.NativeDllPath != null)
                {
                    proxy = NativeProxy.AddProxy(configuration);
                    configuration.NativeProxy = proxy;
                }
                else
                {
                    proxy = NativeProxy.GetByLID(ShellFolderServer.licenseID);
                }
            }
            _ipcServer = proxy.IpcServer;

            _ipcServer.Logger = configuration.Logger;
            _ipcServer.ImpersonateClient = configuration.ImpersonateClient;

            if (!_ipcServer.ServerInstalled())
            {
                throw new ShellBoostException("SHB0055: Proxy DLL not installed properly.");
            }

            // Every handler is subscribed before _ipcServer.Start, so the server has its handlers
            // in place when it begins listening. Stop unsubscribes exactly this set of handlers.
            _ipcServer.FolderGetPaneState += IpcServer_FolderGetPaneState;
            _ipcServer.FolderGetColumn += IpcServer_FolderGetColumn;
            _ipcServer.FolderGetDefaultColumnState += IpcServer_FolderGetDefaultColumnState;
            _ipcServer.FolderParseDisplayName += IpcServer_FolderParseDisplayName;
            _ipcServer.Command += IpcServer_Command;
            _ipcServer.DictionaryCommand += IpcServer_DictionaryCommand;
            _ipcServer.FolderEnumInit += IpcServer_FolderEnumInit;
            _ipcServer.FolderEnumNext += IpcServer_FolderEnumNext;
            _ipcServer.ItemGetDisplayName += IpcServer_ItemGetDisplayName;
            _ipcServer.ItemGetAttributes += IpcServer_ItemGetAttributes;
            _ipcServer.ItemGetProperty += IpcServer_ItemGetProperty;
            _ipcServer.ItemGetPropertyValue += IpcServer_ItemGetPropertyValue;
            _ipcServer.ItemSetPropertyValue += IpcServer_ItemSetPropertyValue;
            _ipcServer.ItemIsPropertyWritable += IpcServer_ItemIsPropertyWritable;
            _ipcServer.ItemCompare += IpcServer_ItemCompare;
            _ipcServer.ItemStreamInit += IpcServer_ItemStreamInit;
            _ipcServer.ItemStreamStat += IpcServer_ItemStreamStat;
            _ipcServer.ItemStreamRead += IpcServer_ItemStreamRead;
            _ipcServer.ItemStreamSeek += IpcServer_ItemStreamSeek;
            _ipcServer.IconGetLocation += IpcServer_IconGetLocation;
            _ipcServer.ImageGetLocation += IpcServer_ImageGetLocation;
            _ipcServer.Start(configuration.IpcFormat, configuration.ThrowOnDuplicateEndPoint);
            proxy.Register(new ShellFolderRegistration());
        }

        /// <summary>
        /// Static and acting on IpcServer.Default. It only stops listening, with 30000 passed as
        /// the wait limit, and leaves every handler subscribed.
        /// </summary>
        public static void StopListening()
        {
            IpcServer.Default.Stop(IpcServer.SERVER_STOP_FLAGS.SERVER_STOP_STOP_LISTENING, 30000);
        }

        public void Stop()
        {
            Stop(ServerStopOptions.WaitForCallsToComplete);
        }
        
        /// <summary>
        /// ServerStopOptions is cast straight to SERVER_STOP_FLAGS, so the two enums must share
        /// numeric values. Handlers are removed only after ipc.Stop returns, so calls still
        /// completing during the wait are still served. _ipcServer is not cleared, so NativeProxy
        /// keeps returning it afterwards.
        /// </summary>
        public virtual void Stop(ServerStopOptions options)
        {
            IpcServer ipc = _ipcServer;
            if (ipc != null)
            {
                ipc.Stop((IpcServer.SERVER_STOP_FLAGS)options, 30000);

                ipc.FolderGetPaneState -= IpcServer_FolderGetPaneState;
                ipc.FolderGetColumn -= IpcServer_FolderGetColumn;
                ipc.FolderGetDefaultColumnState -= IpcServer_FolderGetDefaultColumnState;
                ipc.FolderParseDisplayName -= IpcServer_FolderParseDisplayName;
                ipc.Command -= IpcServer_Command;
                ipc.DictionaryCommand -= IpcServer_DictionaryCommand;
                ipc.FolderEnumInit -= IpcServer_FolderEnumInit;
                ipc.FolderEnumNext -= IpcServer_FolderEnumNext;
                ipc.ItemGetDisplayName -= IpcServer_ItemGetDisplayName;
                ipc.ItemGetAttributes -= IpcServer_ItemGetAttributes;
                ipc.ItemGetProperty -= IpcServer_ItemGetProperty;
                ipc.ItemGetPropertyValue -= IpcServer_ItemGetPropertyValue;
                ipc.ItemSetPropertyValue -= IpcServer_ItemSetPropertyValue;
                ipc.ItemIsPropertyWritable -= IpcServer_ItemIsPropertyWritable;
                ipc.ItemCompare -= IpcServer_ItemCompare;
                ipc.ItemStreamInit -= IpcServer_ItemStreamInit;
                ipc.ItemStreamStat -= IpcServer_ItemStreamStat;
                ipc.ItemStreamRead -= IpcServer_ItemStreamRead;
                ipc.ItemStreamSeek -= IpcServer_ItemStreamSeek;
                ipc.IconGetLocation -= IpcServer_IconGetLocation;
                ipc.ImageGetLocation -= IpcServer_ImageGetLocation;
            }
        }

        /// <summary>
        /// Supplies an image file for a thumbnail request. The item's thumbnail is asked for an
        /// image of the requested width and height first. If HResult is still non-zero afterwards,
        /// the item's own file system path is used instead, provided it is not a directory. An
        /// unresolved item is only logged, and HResult keeps the value the proxy sent.
        /// </summary>
        private void IpcServer_ImageGetLocation(Object sender, IpcServerImageGetLocationEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                ShellThumbnail thumbnail = item.Thumbnail;
                if (thumbnail != null)
                {
                    ShellThumbnailAsImage thumbImage = thumbnail.GetAsImage(e.Width, e.Height);
                    if (thumbImage != null)
                    {
                        e.ImageFilePath = thumbImage.Location;
                        e.Options = thumbImage.Options;
                        e.Priority = 0x10000000;
                        e.HResult = 0;
                    }
                }
                if(e.HResult != 0)
                {
                    var path = item.FileSystemPath;
                    if(path != null)
                    {
                        if(!IOUtilities.PathIsDirectory(path))
                        {
                            e.ImageFilePath = path;
                            e.Priority = 0x10000000;
                            e.HResult = 0;
                        }
                    }
                }
            }
            else
            {
                LogNotFound(e.IdList, false, null, 0);
            }
        }

        /// <summary>
        /// GIL_FORSHELL is always added to the options. A thumbnail icon is used only when IsValid;
        /// otherwise the thumbnail image converted to an icon is used, but only its Location is
        /// kept, so index and options fall back to IconLocation defaults. Items without a usable
        /// thumbnail give null.
        /// </summary>
        protected virtual IconLocation GetItemIconLocation(ShellItem item, GILIN options)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            options |= GILIN.GIL_FORSHELL;

            ShellThumbnail thumbnail = item.Thumbnail;
            if (thumbnail != null)
            {
                ShellThumbnailAsIcon thumbIcon = thumbnail.GetAsIcon(options);
                if (thumbIcon != null && thumbIcon.IsValid)
                    return thumbIcon;
                ShellThumbnailAsIcon imageIcon = thumbnail.GetImageAsIcon(options);
                if (imageIcon != null && !string.IsNullOrWhiteSpace(imageIcon.Location))
                    return new IconLocation() { Location = imageIcon.Location };
            }

            return null;
        }

        /// <summary>
        /// Normalize runs before the fields are copied out, so the proxy receives the normalized
        /// path, index and options. A null result or null location sets HResult to 1. An unresolved
        /// item is only logged.
        /// </summary>
        private void IpcServer_IconGetLocation(Object sender, IpcServerIconGetLocationEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                IconLocation loc = GetItemIconLocation(item, e.InOptions);

                if (loc != null && loc.Location != null)
                {
                    loc.Normalize();
                    e.IconFilePath = loc.Location;
                    e.IconIndex = loc.Index;
                    e.OutOptions = loc.Options;
                    e.HResult = 0;
                }
                else
                {
                    e.HResult = 1;
                }
            }
            else
            {
                LogNotFound(e.IdList, false, null, 0);
            }
        }

        /// <summary>
        /// Opens a content stream for a later read, seek or stat. The content is stored under the
        /// native cookie and client process id whenever TryGetContent produces one, even when the
        /// returned code is a failure. That code goes back unchanged. An unresolved item leaves
        /// HResult untouched and is not logged.
        /// </summary>
        private void IpcServer_ItemStreamInit(Object sender, IpcServerItemStreamInitEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }
            var item = GetItem(e.IdList);
            if (item != null)
            {
                ShellContent content;
                int hr = item.TryGetContent(out content);

                if(content != null)
                {
                    IpcCookie.AssociateShellContent(e.Cookie, e.ClientProcessId, content);
                }
                e.HResult = hr;
            }
        }

        /// <summary>
        /// Content comes from the cookie recorded by ItemStreamInit. Exceptions from Seek are not
        /// rethrown; their HResult is returned to the proxy instead.
        /// </summary>
        private void IpcServer_ItemStreamSeek(Object sender, IpcServerItemStreamSeekEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellContent content = GetShellContent(e.Cookie, e.ClientProcessId, true);
            if (content != null)
            {
                try
                {
                    e.NewPosition = content.Seek(e.Offset, e.Origin);
                    e.HResult = 0;
                }
                catch (Exception ex)
                {
                    e.HResult = ex.HResult;
                }
            }
        }

        /// <summary>
        /// Fills a STATSTG from the content's properties. The three timestamps are converted with
        /// ToPositiveFileTime. Any exception is reported through its HResult.
        /// </summary>
        private void IpcServer_ItemStreamStat(object sender, IpcServerItemStreamStatEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellContent content = GetShellContent(e.Cookie, e.ClientProcessId, true);
            if (content != null)
            {
                try
                {
                    STATSTG stat = default(STATSTG);
                    stat.cbSize = content.Length;
                    stat.clsid = content.Clsid;
                    stat.grfLocksSupported = content.LocksSupported;
                    stat.grfMode = content.Mode;
                    stat.grfStateBits = content.StateBits;
                    stat.pwcsName = content.Name;
                    stat.type = content.Type;
                    stat.atime = content.LastAccessTime.ToPositiveFileTime();
                    stat.ctime = content.CreationTime.ToPositiveFileTime();
                    stat.mtime = content.LastWriteTime.ToPositiveFileTime();
                    e.Stat = stat;
                    e.HResult = 0;
                }
                catch (Exception ex)
                {
                    e.HResult = ex.HResult;
                }
            }
        }

        /// <summary>
        /// Content opened by ItemStreamInit for this cookie and process takes precedence. Otherwise
        /// an IPC stream registered under the cookie alone is used. allowNull is passed through to
        /// both lookups.
        /// </summary>
        private ShellContent GetShellContent(long nativeCookie, int processId, bool allowNull)
        {
            ShellContent content = IpcCookie.GetShellContent(nativeCookie, processId, allowNull);
            if (content != null)
                return content;
            return IpcCookie.GetIpcStream(nativeCookie, allowNull);
        }

        /// <summary>
        /// The output buffer is always RequestedCount bytes long, and ReadCount tells how many
        /// bytes are valid. For example, a request for 4096 bytes with 100 bytes left returns a
        /// 4096-byte array with ReadCount 100.
        /// </summary>
        private void IpcServer_ItemStreamRead(Object sender, IpcServerItemStreamReadEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellContent content = GetShellContent(e.Cookie, e.ClientProcessId, true);
            if (content != null)
            {
                e.Output = new byte[e.RequestedCount];
                try
                {
                    e.ReadCount = content.Read(e.Output, e.Output.Length);
                    e.HResult = 0;
                }
                catch (Exception ex)
                {
                    e.HResult = ex.HResult;
                }
            }
        }

        /// <summary>
        /// A folder implementing IShellItemEnumerator receives the full options, including the
        /// window handle. Any other folder receives only the item types through EnumItems. Both
        /// arguments are required.
        /// </summary>
        public static IEnumerable<ShellItem> EnumerateItems(ShellFolder folder, ShellItemEnumerationOptions options)
        {
            if (folder == null)
                throw new ArgumentNullException("folder");

            if(options == null)
                throw new ArgumentNullException("options");

            IShellItemEnumerator enumerating = folder as IShellItemEnumerator;
            if (enumerating != null)
                return enumerating.EnumItems(options);

            return folder.EnumItems(options.Types);
        }

        /// <summary>
        /// Creates the enumerator once and stores it under the cookie and client process.
        /// FolderEnumNext, Reset and Skip later continue it. If the folder is not found or
        /// enumeration yields null, HResult is left as the proxy sent it.
        /// </summary>
        private void IpcServer_FolderEnumInit(Object sender, IpcServerFolderEnumInitEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellFolder folder = GetFolder(e.IdList);
            if (folder != null)
            {
                IEnumerator<ShellItem> enumerator = EnumerateItems(folder, new ShellItemEnumerationOptions
                {
                    Hwnd = e.Hwnd,
                    Types = e.Options
                })?.GetEnumerator();

                if(enumerator != null)
                {
                    IpcCookie.AssociateShellItemEnumerator(e.Cookie, e.ClientProcessId, enumerator);
                    e.HResult = 0;
                }
            }
        }

        /// <summary>
        /// Continues the enumerator stored by FolderEnumInit. A request for one item takes a short
        /// path; larger requests loop until the count is reached or the items run out. Every
        /// returned item is cached, so later per-item requests hit the cache. A null item aborts
        /// with SHB0003. When nothing remains, ChildIds is not assigned.
        /// </summary>
        private void IpcServer_FolderEnumNext(Object sender, IpcServerFolderEnumNextEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            IEnumerator<ShellItem> enumerator = IpcCookie.GetShellItemIEnumerator(e.Cookie, e.ClientProcessId, true);
            if (enumerator != null)
            {
                if(e.RequestedCount == 1)
                {
                    if (enumerator.MoveNext())
                    {
                        ShellItem item = enumerator.Current;
                        if (item == null)
                            throw new ShellBoostException("SHB0003: Shell folder enumerator cannot return a null ShellItem instance.");

                        e.ChildIds = new ShellItemId[] { item.Id };
                        AddToCache(item);
                    }
                }
                else
                {
                    var ids = new List<ShellItemId>();
                    for (int i = 0; i < e.RequestedCount; i++)
                    {
                        if (enumerator.MoveNext())
                        {
                            ShellItem item = enumerator.Current;
                            if (item == null)
                                throw new ShellBoostException("SHB0003: Shell folder enumerator cannot return a null ShellItem instance.");

                            ids.Add(item.Id);
                            AddToCache(item);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (ids.Count > 0)
                    {
                        e.ChildIds = ids.ToArray();
                    }
                }
                // 0 only when FetchedCount reported by the args equals the requested count,
                // otherwise 1. A short final batch therefore signals the end of the enumeration.
                e.HResult = e.FetchedCount == e.RequestedCount ? 0 : 1;
            }
        }

        /// <summary>
        /// ParseItem is tried first. When it succeeds, the whole display name counts as consumed,
        /// minus a trailing directory separator. For example, "Docs\" of length 5 gives Eaten 4.
        /// When it fails, TryParseItem gets the bind context and reports Eaten and attributes
        /// itself. The results are file-not-found for an unknown item and path-not-found for an
        /// unknown folder.
        /// </summary>
        private void IpcServer_FolderParseDisplayName(Object sender, IpcServerFolderParseDisplayNameEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellFolder folder = GetFolder(e.IdList);
            if (folder != null)
            {
                ShellItem item;
                ShellItemIdList child = null;
                item = folder.ParseItem(e.DisplayName, out child);
                if(item != null)
                {
                    e.RelativeIdList = child;
                    if (e.DisplayName != null && e.DisplayName.Length > 0 && e.DisplayName[e.DisplayName.Length - 1] == Path.DirectorySeparatorChar)
                    {
                        e.Eaten = e.DisplayName.Length - 1;
                    }
                    else
                    {
                        e.Eaten = e.DisplayName.Length;
                    }
                    e.Attributes = item.Attributes;
                    e.HResult = 0;
                }
                else
                {
                    int eaten;
                    SFGAO sFGAO;
                    if (folder.TryParseItem(e.BindContext, e.DisplayName, out eaten, out sFGAO, out child))
                    {
                        e.RelativeIdList = child;
                        e.Eaten = eaten;
                        e.Attributes = sFGAO;
                        e.HResult = 0;
                    }
                    else
                    {
                        LogNotFound(e.IdList, false, null, 0);

                        e.HResult = ShellUtilities.E_FILE_NOT_FOUND;
                    }
                }
            }
            else
            {
                e.HResult = ShellUtilities.E_PATH_NOT_FOUND;
            }
        }

        /// <summary>
        /// Default comparison hook that declines, so ItemCompare falls back to comparing resolved
        /// items. An override that returns true decides the order without any item being resolved.
        /// </summary>
        protected virtual bool TryCompareIdLists(ShellItemIdList idList1, ShellItemIdList idList2, SHCIDS options, out CompareIdReturnValue value)
        {
            value = CompareIdReturnValue.Unspecified;
            return false;
        }

        /// <summary>
        /// The ID-list hook is tried first, then ShellItem.TryCompare on both resolved items. Equal
        /// maps to 0, follows to 1 and precedes to 0xFFFF. Any other value, an unresolved item or a
        /// declined comparison leaves HResult as the proxy sent it.
        /// </summary>
        private void IpcServer_ItemCompare(Object sender, IpcServerItemCompareEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            CompareIdReturnValue value;
            if (TryCompareIdLists(e.IdList1, e.IdList2, e.Options, out value))
            {
                switch (value)
                {
                    case CompareIdReturnValue.LeftEqualsRight:
                        e.HResult = 0;
                        break;
                    case CompareIdReturnValue.LeftFollowsRight:
                        e.HResult = 1;
                        break;
                    case CompareIdReturnValue.LeftPrecedesRight:
                        e.HResult = 0xFFFF;
                        break;
                }
            }
            else
            {
                ShellItem item1 = GetItem(e.IdList1);
                ShellItem item2 = GetItem(e.IdList2);
                if (item1 != null && item2 != null)
                {
                    if (item1.TryCompare(item2, e.Options, out value))
                    {
                        switch (value)
                        {
                            case CompareIdReturnValue.LeftEqualsRight:
                                e.HResult = 0;
                                break;
                            case CompareIdReturnValue.LeftFollowsRight:
                                e.HResult = 1;
                                break;
                            case CompareIdReturnValue.LeftPrecedesRight:
                                e.HResult = 0xFFFF;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attributes come from the resolved item when there is one. Otherwise the parent folder is
        /// asked through TryGetAttributes with the relative ID list, which answers for children it
        /// does not expose as ShellItem instances. An unknown child gives file-not-found, an
        /// unknown parent gives path-not-found, and a parentless list is only logged.
        /// </summary>
        private void IpcServer_ItemGetAttributes(Object sender, IpcServerItemGetAttributesEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                e.Attributes = item.Attributes;
                LogInfo("item: '" + item.FullDisplayName + "' Mask: " + e.AttributesMask + " Attributes: " + e.Attributes, "IpcServer_ItemGetAttributes");
                e.HResult = 0;
            }
            else
            {
                LogInfo("No item. Mask: " + e.AttributesMask.ToString() + " Attributes: " + e.Attributes, "IpcServer_ItemGetAttributes");
                var parent = e.IdList.Parent;
                if (parent != null)
                {
                    ShellFolder parentFolder = GetFolder(parent);
                    if (parentFolder != null)
                    {
                        ShellItemIdList relativeIdl = e.IdList.RelativeFromParent;
                        if (relativeIdl != null)
                        {
                            SFGAO sfgao;
                            if(parentFolder.TryGetAttributes(relativeIdl, out sfgao))
                            {
                                e.Attributes = sfgao;
                                e.HResult = 0;
                                return;
                            }
                        }
                        e.HResult = ShellUtilities.E_FILE_NOT_FOUND;
                        LogNotFound(e.IdList, false, null, e.HResult);
                    }
                    else
                    {
                        e.HResult = ShellUtilities.E_PATH_NOT_FOUND;
                        LogNotFound(e.IdList, false, null, e.HResult);
                    }
                }
                else
                    LogNotFound(e.IdList, false, null, 0);
            }
        }

        /// <summary>
        /// Name selection for a resolved item: FORPARSING without INFOLDER gives FullDisplayName
        /// when FORADDRESSBAR is also set, and FullParsingName otherwise. FORPARSING with INFOLDER
        /// gives ParsingName. All other flag sets give DisplayName. For example, FORPARSING plus
        /// FORADDRESSBAR returns FullDisplayName.
        /// </summary>
        private void IpcServer_ItemGetDisplayName(Object sender, IpcServerItemGetDisplayNameEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                if(e.DesignName.HasFlag(SHGDNF.SHGDN_FORPARSING) && !(e.DesignName.HasFlag(SHGDNF.SHGDN_INFOLDER)))
                {
                    if(e.DesignName.HasFlag(SHGDNF.SHGDN_FORADDRESSBAR))
                    {
                        e.Name = item.FullDisplayName;
                    }
                    else
                    {
                        e.Name = item.FullParsingName;
                    }
                }
                else
                {
                    if(e.DesignName.HasFlag(SHGDNF.SHGDN_FORPARSING))
                    {
                        e.Name = item.ParsingName;
                    }
                    else
                    {
                        e.Name = item.DisplayName;
                    }
                }
                e.HResult = 0;
            }
            else
            {
                // Without a resolved item, the parent folder is asked for the relative list's
                // name, first with the flags and then without them. A name obtained without flags
                // is joined to the parent's full display or parsing name when the same for-parsing
                // rule applies. Failures give file-not-found or path-not-found as in
                // ItemGetAttributes.
                var parent = e.IdList.Parent;
                if (parent != null)
                {
                    ShellFolder parentFolder = GetFolder(parent);
                    if (parentFolder != null)
                    {
                        ShellItemIdList relativeIdl = e.IdList.RelativeFromParent;
                        if (relativeIdl != null)
                        {
                            string name;
                            if(parentFolder.TryGetDisplayName(relativeIdl, e.DesignName, out name))
                            {
                                e.Name = name;
                                e.HResult = 0;
                                return;
                            }
                            if(parentFolder.TryGetDisplayName(relativeIdl, out name))
                            {
                                if (e.DesignName.HasFlag(SHGDNF.SHGDN_FORPARSING) && !(e.DesignName.HasFlag(SHGDNF.SHGDN_INFOLDER)))
                                {
                                    if (e.DesignName.HasFlag(SHGDNF.SHGDN_FORADDRESSBAR))
                                    {
                                        e.Name = IOUtilities.PathCombineNoCheck(parentFolder.FullDisplayName, name);
                                    }
                                    else
                                    {
                                        e.Name = IOUtilities.PathCombineNoCheck(parentFolder.FullParsingName, name);
                                    }
                                }
                                else
                                {
                                    e.Name = name;
                                }

                                e.HResult = 0;
                                return;
                            }
                        }
                        e.HResult = ShellUtilities.E_FILE_NOT_FOUND;
                        LogNotFound(e.IdList, false, null, e.HResult);
                    }
                    else
                    {
                        e.HResult = ShellUtilities.E_PATH_NOT_FOUND;
                        LogNotFound(e.IdList, false, null, e.HResult);
                    }
                }
                else
                    LogNotFound(e.IdList, false, null, 0);
            }
        }

        /// <summary>
        /// A non-null ID list that resolves to nothing ends the command with only a log entry. A
        /// null ID list still dispatches with a null item. Folder-scoped commands then do nothing,
        /// while the menu and data-object commands work from other input keys.
        /// </summary>
        private void IpcServer_DictionaryCommand(object sender, IpcServerDictionaryCommandEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item == null && e.IdList != null)
            {
                LogNotFound(e.IdList, false, null, 0);
                return;
            }

            // Command ids with no case leave HResult unchanged. Commands that change an item add
            // the item's FileSystemPath to the output after the handler runs; that path is read
            // from the item object resolved before the change.
            switch (e.Command)
            {
                case IcpServerDictionaryCommand.QueryContextMenu:
                    OnQueryContextMenu(e, item);
                    return;
                case IcpServerDictionaryCommand.MergeContextMenu:
                    OnMergeContextMenu(e, item);
                    return;
                case IcpServerDictionaryCommand.MergeMenu:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnMergeMenu(e, item);
                    return;
                case IcpServerDictionaryCommand.UnmergeMenu:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnUnmergeMenu(e, item);
                    return;
                case IcpServerDictionaryCommand.InvokeCommand:
                    OnInvokeCommand(e, item);
                    return;
                case IcpServerDictionaryCommand.MapCommandName:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnMapCommandName(e, item);
                    return;
                case IcpServerDictionaryCommand.ModifyContextMenuFlags:
                    OnModifyContextMenuFlags(e, item);
                    return;
                case IcpServerDictionaryCommand.GetVerb:
                    OnGetVerb(e);
                    return;
                    
                case IcpServerDictionaryCommand.RemoveItem:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnRemoveItem(e, item);
                    AddFileSystemInfo(e, item);
                    return;
                case IcpServerDictionaryCommand.RecycleItem:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnRecycleItem(e, item);
                    AddFileSystemInfo(e, item);
                    return;
                case IcpServerDictionaryCommand.SetNameOf:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnSetNameOf(e, item);
                    AddFileSystemInfo(e, item);
                    return;
                case IcpServerDictionaryCommand.RenameItem:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnRenameItem(e, item);
                    AddFileSystemInfo(e, item);
                    return;
                case IcpServerDictionaryCommand.MoveItem:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnMoveItem(e, item);
                    AddFileSystemInfo(e, item);
                    return;
                case IcpServerDictionaryCommand.QueryStatus:
                    var queryStatusFolder = item as ShellFolder;
                    if (queryStatusFolder != null)
                    {
                        OnQueryStatus(e, queryStatusFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.Exec:
                    var execFolder = item as ShellFolder;
                    if (execFolder != null)
                    {
                        OnExec(e, execFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.ApplyPropertiesToItemGet:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnApplyPropertiesToItemGet(e, item);
                    AddFileSystemInfo(e, item);
                    return;
                case IcpServerDictionaryCommand.ApplyPropertiesToItemSet:
                    if (item == null)
                    {
                        LogNotFound(e.IdList, false, null, 0);
                        return;
                    }
                    OnApplyPropertiesToItemSet(e, item);
                    AddFileSystemInfo(e, item);
                    return;
                case IcpServerDictionaryCommand.GetInfoBar:
                    var infobarFolder = item as ShellFolder;
                    if (infobarFolder != null)
                    {
                        OnGetInfoBar(e, infobarFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.GetInfoBarMenu:
                    var infobarMenuFolder = item as ShellFolder;
                    if (infobarMenuFolder != null)
                    {
                        OnGetInfoBarMenu(e, infobarMenuFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.HandleInfoBarMenu:
                    var hibmFolder = item as ShellFolder;
                    if (hibmFolder != null)
                    {
                        HandleInfoBarMenu(e, hibmFolder);
                    }
                    return;
                // Only this case sets HResult to 0 unconditionally, even when the item is not a
                // folder and no refresh was raised.
                case IcpServerDictionaryCommand.Refresh:
                    var refreshFolder = item as ShellFolder;
                    if (refreshFolder != null)
                    {
                        var newEvent = new DictionaryEventArgs(e.Input.ToReadOnlyManagedDictionary(), false);
                        OnRefreshEvent(refreshFolder, newEvent);
                    }
                    e.HResult = 0;
                    return;
                case IcpServerDictionaryCommand.FileDialogEvent:
                    var fileDialogFolder = item as ShellFolder;
                    if (fileDialogFolder != null)
                    {
                        OnFileDialogEvent(e, fileDialogFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.GetFolderSettings:
                    var folderSettingsFolder = item as ShellFolder;
                    if (folderSettingsFolder != null)
                    {
                        OnGetFolderSettings(e, folderSettingsFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.ManageColumns:
                    var manageColFolder = item as ShellFolder;
                    if (manageColFolder != null)
                    {
                        OnManageColumns(e, manageColFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.GetUri:
                    var uriFolder = item as ShellFolder;
                    if (uriFolder != null)
                    {
                        OnGetUri(e, uriFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.GetCustomColumnDetailsOf:
                    var getCustomDetailsFolder = item as ShellFolder;
                    if (getCustomDetailsFolder != null)
                    {
                        OnGetDynamicColumnDetails(e, getCustomDetailsFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.SelectAndEditItem:
                    var selectEditFolder = item as ShellFolder;
                    if (selectEditFolder != null)
                    {
                        OnSelectAndEditItem(e, selectEditFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.GetDataObject:
                    var getDataObjectFolder = item as ShellFolder;
                    if (getDataObjectFolder != null)
                    {
                        OnGetDataObject(e, getDataObjectFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.DragDropGetParams:
                    var dragDropGetParams = item as ShellFolder;
                    if (dragDropGetParams != null)
                    {
                        OnDragDropGetParams(e, dragDropGetParams);
                    }
                    return;
                case IcpServerDictionaryCommand.GetMaxLength:
                    var getMaxLengthFolder = item as ShellFolder;
                    if (getMaxLengthFolder != null)
                    {
                        OnNameGetMaxLength(e, getMaxLengthFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.GetFileDialogProperties:
                    var getFileDialogPropertiesFolder = item as ShellFolder;
                    if (getFileDialogPropertiesFolder != null)
                    {
                        OnGetFileDialogProperties(e, getFileDialogPropertiesFolder);
                    }
                    return;
                case IcpServerDictionaryCommand.GetValidCharacters:
                    var getValidCharactersFolder = item as ShellFolder;
                    if (getValidCharactersFolder != null)
                    {
                        OnGetNameValidCharacters(e, getValidCharactersFolder);
                    }
                    return;
                // These four commands ignore the item. They act on the on-demand data object that
                // OnGetDataObject registered, found through the "IpcCookie" input value.
                case IcpServerDictionaryCommand.DataObjectEnumFormatEtc:
                    {
                        var dataObject = GetOnDemandDataObject(e);
                        if(dataObject != null)
                        {
                            dataObject.OnDataObjectEnumFormatEtc(e);
                        }
                        return;
                    }
                case IcpServerDictionaryCommand.DataObjectGetData:
                    {
                        var dataObject = GetOnDemandDataObject(e);
                        if (dataObject != null)
                        {
                            dataObject.OnDataObjectGetData(e);
                        }
                        return;
                    }
                case IcpServerDictionaryCommand.DataObjectQueryData:
                    {
                        var dataObject = GetOnDemandDataObject(e);
                        if (dataObject != null)
                        {
                            dataObject.OnDataObjectQueryData(e);
                        }
                        return;
                    }
                case IcpServerDictionaryCommand.DataObjectSetData:
                    {
                        var dataObject = GetOnDemandDataObject(e);
                        if (dataObject != null)
                        {
                            dataObject.OnDataObjectSetData(e);
                        }
                        return;
                    }
                case IcpServerDictionaryCommand.DragEnter:
                    OnDragDropTargetEvent(DragDropTargetEventType.DragEnter, e, item);
                    return;
                case IcpServerDictionaryCommand.DragLeave:
                    OnDragDropTargetEvent(DragDropTargetEventType.DragLeave, e, item);
                    return;
                case IcpServerDictionaryCommand.DragOver:
                    OnDragDropTargetEvent(DragDropTargetEventType.DragOver, e, item);
                    return;
                case IcpServerDictionaryCommand.Drop:
                    OnDragDropTargetEvent(DragDropTargetEventType.DragDrop, e, item);
                    return;
                // DidDragDrop is reported as Prepare and BeginDragDrop as Begin. The other four
                // map to their like-named event types.
                case IcpServerDictionaryCommand.DidDragDrop:
                    OnDragDropTargetEvent(DragDropTargetEventType.Prepare, e, item);
                    return;
                case IcpServerDictionaryCommand.BeginDragDrop:
                    OnDragDropTargetEvent(DragDropTargetEventType.Begin, e, item);
                    return;
            }

        }

        /// <summary>
        /// A missing "IpcCookie" key reads as 0. allowNull true is passed, so an unknown cookie is
        /// expected to give null rather than an exception.
        /// </summary>
        private static OnDemandDataObject GetOnDemandDataObject(IpcServerDictionaryCommandEventArgs e)
        {
            long cookie = e.Input.GetValue<long>("IpcCookie", 0L);
            return IpcCookie.GetOnDemandDataObject(cookie, true);
        }

        /// <summary>
        /// Adds "FileSystemPath" only when the item has one, so items that are not file-system
        /// backed leave the output unchanged.
        /// </summary>
        private static void AddFileSystemInfo(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            string path = item.FileSystemPath;
            if (path == null)
                return;

            e.Output.SetValue("FileSystemPath", path);
        }

        private void OnRefreshEvent(ShellFolder folder, EventArgs e)
        {
            folder.OnRefresh(this, e);
        }

        /// <summary>
        /// Default routing sends the event to its item. For a null item, which happens when the
        /// command came without an ID list, nothing is called and the event's HResult stays at its
        /// initial value.
        /// </summary>
        protected virtual void OnDragDropTarget(DragDropTargetEventArgs e)
        {
            e?.Item?.OnDragDropTarget(e);
        }

        /// <summary>
        /// Builds the drag event from input keys, each with a default when missing. DragLeave
        /// carries only the stream flag and buffer size; no position, key state or formats. An
        /// on-demand data object found by cookie takes precedence over the serialized "Formats"
        /// list.
        /// </summary>
        private void OnDragDropTargetEvent(DragDropTargetEventType type, IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            var newEvent = new DragDropTargetEventArgs(type, item);
            newEvent.StreamsAreRealized = e.Input.GetValue<bool>("StreamsAreRealized", false);
            newEvent.BufferSize = e.Input.GetValue<int>("BufferSize", 1040384);
            if (type != DragDropTargetEventType.DragLeave)
            {
                newEvent.Hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
                newEvent.KeyState = e.Input.GetValue<int>("KeyState", 0);
                newEvent.X = e.Input.GetValue<int>("X", 0);
                newEvent.Y = e.Input.GetValue<int>("Y", 0);
                newEvent.AllowedEffect = e.Input.GetValue<DragDropEffects>("Effect", DragDropEffects.All);

                var dataObject = GetOnDemandDataObject(e);
                if (dataObject != null)
                {
                    newEvent.OnDemandDataObject = dataObject;
                    foreach (var f in dataObject.AllFormats)
                    {
                        var format = new ShellDataObjectFormat(f);
                        newEvent.DataObject.Add(format);
                    }
                }
                else
                {
                    object[] datas = e.Input.GetValue<object[]>("Formats", null);
                    if (datas != null)
                    {
                        foreach (var data in datas)
                        {
                            using (var fmtIpc = IpcDictionary.FromValue(data))
                            {
                                if (fmtIpc != null)
                                {
                                    var format = new ShellDataObjectFormat();
                                    format.Format = fmtIpc.GetValue<int>("Format", 0);
                                    format.Name = fmtIpc.GetValue<string>("Name", null);
                                    if (string.IsNullOrWhiteSpace(format.Name))
                                    {
                                        format.Name = format.Format.ToString();
                                    }

                                    // Each serialized format carries one payload. A single "Data"
                                    // blob is tried first. Otherwise chunks named "Data0", "Data1"
                                    // and so on are read until one is missing, and failing that
                                    // files named "File0", "File1" and so on. For example, Data0
                                    // and Data1 without Data give two converted chunks. An unnamed
                                    // format is named after its number, so 15 becomes "15".
                                    format.Data = fmtIpc.GetValue<byte[]>("Data", null);
                                    if (format.Data == null)
                                    {
                                        var datasList = new List<byte[]>();
                                        while (true)
                                        {
                                            var data2 = fmtIpc.GetValue<byte[]>("Data" + datasList.Count.ToString(), null);
                                            if (data2 == null)
                                                break;
                                            datasList.Add(data2);
                                        }
                                        if (datasList.Count > 0)
                                        {
                                            format._convertedDatas = datasList;
                                        }
                                    }

                                    if (format.Data == null && format._convertedDatas == null)
                                    {
                                        var filesList = new List<string>();
                                        while (true)
                                        {
                                            var file = fmtIpc.GetValue<string>("File" + filesList.Count.ToString(), null);
                                            if (file == null)
                                                break;
                                            filesList.Add(file);
                                        }
                                        if (filesList.Count > 0)
                                        {
                                            format._convertedFiles = filesList;
                                        }
                                    }

                                    newEvent.DataObject.Add(format);
                                }
                            }
                        }
                    }
                }

            }

            OnDragDropTarget(newEvent);

            e.HResult = newEvent.HResult;

            // Every type except DragLeave returns the chosen effect. DragEnter, Begin and Prepare
            // also return any formats the handler added to _formats, each as a Format/Data
            // dictionary.
            if (type != DragDropTargetEventType.DragLeave)
            {
                e.Output.SetValue("Effect", newEvent.Effect);
            }

            switch (type)
            {
                case DragDropTargetEventType.DragEnter:
                case DragDropTargetEventType.Begin:
                case DragDropTargetEventType.Prepare:
                    if (newEvent._formats.Count > 0)
                    {
                        List<object> formatList = new List<object>();
                        foreach (var fmtPair in newEvent._formats)
                        {
                            var fmt = new IpcDictionary();
                            fmt.SetValue("Format", fmtPair.Key);
                            fmt.SetValue("Data", fmtPair.Value);
                            formatList.Add(fmt);
                        }
                        e.Output.SetValue("Formats", formatList);
                    }
                    break;
            }
        }

        /// <summary>
        /// Delegated to the parent folder's OnOperate. Only the last ID of a returned NewIdList is
        /// sent back, wrapped as a one-ID list, so the reply is relative to the parent. For
        /// example, a NewIdList A/B/C sends C alone. RenameItem and MoveItem send the full list
        /// instead.
        /// </summary>
        private void OnSetNameOf(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            var newEvent = new ShellOperationEventArgs();
            newEvent.Item = item;
            newEvent.Operation = ShellOperation.SetNameOf;
            newEvent.DesignName = e.Input.GetValue<SHGDNF>("Flags", SHGDNF.SHGDN_NORMAL);
            newEvent.HwndOwner = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            newEvent.NewName = e.Input.GetValue<string>("Name", null);

            item.Parent.OnOperate(newEvent);

            e.HResult = newEvent.HResult;
            if (newEvent.NewIdList != null)
            {
                ShellItemId shellItemId = newEvent.NewIdList.Last;
                if (shellItemId != null)
                {
                    e.Output.SetValue("Pidl", new ShellItemIdList(new ShellItemId[] { shellItemId }).Data);
                }
            }
        }

        /// <summary>
        /// The removal itself is left to the parent folder's OnOperate; only its HResult goes back.
        /// </summary>
        private void OnRemoveItem(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            var newEvent = new ShellOperationEventArgs();
            newEvent.Operation = ShellOperation.RemoveItem;
            newEvent.Flags = e.Input.GetValue<TRANSFER_SOURCE_FLAGS>("Flags", TRANSFER_SOURCE_FLAGS.TSF_NORMAL);
            newEvent.Item = item;
            item.Parent.OnOperate(newEvent);
            e.HResult = newEvent.HResult;
        }

        private void OnRenameItem(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            var newEvent = new ShellOperationEventArgs();
            newEvent.Operation = ShellOperation.RenameItem;
            newEvent.Flags = e.Input.GetValue<TRANSFER_SOURCE_FLAGS>("Flags", TRANSFER_SOURCE_FLAGS.TSF_NORMAL);
            newEvent.NewName = e.Input.GetValue<string>("Name", null);
            newEvent.Item = item;
            item.Parent.OnOperate(newEvent);
            if (newEvent.NewIdList != null)
            {
                e.Output.SetValue("Pidl", newEvent.NewIdList.Data);
            }
            e.HResult = newEvent.HResult;
        }

        /// <summary>
        /// An optional destination "Parent" ID list is passed along. A missing key or a zero-length
        /// array leaves ParentIdList unset.
        /// </summary>
        private void OnMoveItem(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            var newEvent = new ShellOperationEventArgs();
            newEvent.Operation = ShellOperation.MoveItem;
            newEvent.Flags = e.Input.GetValue<TRANSFER_SOURCE_FLAGS>("Flags", TRANSFER_SOURCE_FLAGS.TSF_NORMAL);
            newEvent.NewName = e.Input.GetValue<string>("Name", null);
            newEvent.Item = item;
            byte[] parentPidl = e.Input.GetValue<byte[]>("Parent", null);
            if (parentPidl != null && parentPidl.Length > 0)
            {
                newEvent.ParentIdList = new ShellItemIdList(parentPidl);
            }

            item.Parent.OnOperate(newEvent);
            if (newEvent.NewIdList != null)
            {
                e.Output.SetValue("Pidl", newEvent.NewIdList.Data);
            }
            e.HResult = newEvent.HResult;
        }

        /// <summary>
        /// Command ids are read from "CommandId0", "CommandId1" and so on until a key is missing.
        /// Each id starts as NOTSUPPORTED, so the folder only needs to change the ids it handles.
        /// For example, two ids produce two "CommandType" outputs. Nothing is written when the
        /// folder returns a negative HResult.
        /// </summary>
        private void OnQueryStatus(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var newEvent = new CommandQueryStatusEventArgs();
            newEvent.Folder = folder;
            newEvent.Group = e.Input.GetValue<Guid>("CommandGroup", default(Guid));
            if (e.Input.ContainsKey("CommandTextType"))
                newEvent.RequiredCommandTextType = e.Input.GetValue<OLECMDTEXTF>("CommandTextType", OLECMDTEXTF.OLECMDTEXTF_NONE);
            int i = 0;
            while (true)
            {
                string key = "CommandId" + i.ToString();
                if (!e.Input.ContainsKey(key))
                    break;
                newEvent._identifiers.Add(e.Input.GetValue<int>(key, 0));
                newEvent._flags.Add(OLECMDF.OLECMDF_NOTSUPPORTED);
                i++;
            }

            folder.OnCommandQueryStatus(this, newEvent);

            if (newEvent.HResult >= 0)
            {
                for (i = 0; i < newEvent.Flags.Count; i++)
                {
                    e.Output.SetValue("CommandType" + i.ToString(), (object)newEvent.Flags[i]);
                }

                // Text is sent only when non-empty after Nullify. A text type left at 0 is
                // reported as OLECMDTEXTF_NAME.
                if (newEvent.CommandText.Nullify() != null)
                {
                    e.Output.SetValue("CommandText", newEvent.CommandText);
                    OLECMDTEXTF txtType = ((newEvent.CommandTextType == 0) ? OLECMDTEXTF.OLECMDTEXTF_NAME : newEvent.CommandTextType);
                    e.Output.SetValue("CommandTextType", txtType);
                }
            }

            e.HResult = newEvent.HResult;
        }

        /// <summary>
        /// Every input key that parses as a property key is answered; other keys are ignored. A key
        /// the item cannot supply is written as null, so the caller gets an entry for each property
        /// it requested. HResult is always 0.
        /// </summary>
        private void OnApplyPropertiesToItemGet(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            foreach (var key in e.Input.Keys)
            {
                PropertyKey? pk = PropertyKey.FromString(key, false);
                if (pk != null)
                {
                    object val;
                    if (item.TryGetPropertyValue(pk.Value, out val))
                    {
                        e.Output[key] = val;
                    }
                    else
                    {
                        e.Output[key] = null;
                    }
                }
            }
            e.HResult = 0;
        }

        /// <summary>
        /// Parsable keys are gathered into one SetProperties operation for the parent folder; later
        /// duplicates of a key overwrite earlier ones. A new ID list produced by the operation is
        /// returned as "Pidl".
        /// </summary>
        private void OnApplyPropertiesToItemSet(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            var newEvent = new ShellOperationEventArgs();
            newEvent.Operation = ShellOperation.SetProperties;
            newEvent.Item = item;

            foreach (var pair in e.Input)
            {
                PropertyKey? pk = PropertyKey.FromString(pair.Key, false);
                if(pk != null)
                {
                    newEvent._propertyValues[pk.Value] = pair.Value;
                }
            }
            item.Parent.OnOperate(newEvent);
            if (newEvent.NewIdList != null)
            {
                e.Output.SetValue("Pidl", newEvent.NewIdList.Data);
            }

            e.HResult = newEvent.HResult;
        }

        /// <summary>
        /// Copies command, authentication and caller details into a CommandExecEventArgs.
        /// "CommandInput" becomes a managed dictionary when it is an IPC dictionary and is passed
        /// through as-is otherwise. Output goes back only when the folder succeeds and explicitly
        /// set Output; an IDictionary output is serialized through IpcDictionary.
        /// </summary>
        private void OnExec(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var newEvent = new CommandExecEventArgs();
            newEvent.Folder = folder;
            newEvent.Group = e.Input.GetValue<Guid>("CommandGroup", default(Guid));
            newEvent.Options = e.Input.GetValue<OLECMDEXECOPT>("CommandOptions", OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
            newEvent.Id = e.Input.GetValue<int>("CommandId", 0);
            newEvent.AuthNLevel = e.Input.GetValue<int>("AuthnLevel", 0);
            newEvent.AuthNSvc = e.Input.GetValue<int>("AuthnSvc", 0);
            newEvent.AuthZSvc = e.Input.GetValue<int>("AuthzSvc", 0);
            newEvent.CallerPrincipalName = e.Input.GetNullifiedValue("PrincipalName");
            newEvent.CallerProcessId = e.Input.GetValue<int>("CallerProcessId", 0);
            object input;
            if (e.Input.TryGetValue("CommandInput", out input))
            {
                IpcDictionary dicInput = IpcDictionary.FromValue(input);
                if (dicInput != null)
                {
                    newEvent.Input = dicInput.ToManagedDictionary();
                }
                else
                {
                    newEvent.Input = input;
                }
            }

            folder.OnCommandExec(this, newEvent);

            if (newEvent.HResult >= 0)
            {
                if (newEvent._outputSet)
                {
                    object output;

                    if(newEvent.Output is IDictionary)
                    {
                        output = IpcDictionary.FromValue(newEvent.Output).Serialize();
                    }
                    else
                    {
                        output = newEvent.Output;
                    }

                    e.Output.SetValue("CommandOutput", output);
                }
            }

            e.HResult = newEvent.HResult;
        }

        /// <summary>
        /// An information bar is reported only when it has a non-empty Guid and a non-blank
        /// message, which is trimmed. Otherwise HResult stays unchanged.
        /// </summary>
        private void OnGetInfoBar(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var info = folder.GetInformationBar();

            if (info != null && info.Guid != Guid.Empty && !string.IsNullOrWhiteSpace(info.Message))
            {
                e.Output.SetValue("Guid", info.Guid);
                e.Output.SetValue("Message", info.Message.Trim());
                e.HResult = 0;
            }
        }

        /// <summary>
        /// Rebuilds the bar from the Guid and message the proxy sends back, then lets the folder
        /// fill an information-bar menu. An empty menu leaves HResult unchanged.
        /// </summary>
        private void OnGetInfoBarMenu(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var id = e.Input.GetValue<Guid>("Guid", Guid.Empty);
            var message = e.Input.GetValue<string>("Message", null);
            InformationBar.RoInformationBar ibm = new InformationBar.RoInformationBar(id, message);
            ShellMenu menu = new ShellMenu(this, ShellMenuMergeType.InformationBar);
            folder.CreateInformationBarMenu(ibm, menu);
            if (menu.Items.Count > 0)
            {
                e.Output.SetValue("Items", menu.Items);
                e.HResult = 0;
            }
        }

        /// <summary>
        /// The on-demand path is tried first. When the folder's event supplies a data object, that
        /// object receives folder, items and window, optionally gets the HDROP and shell ID-list
        /// formats, and is returned by its cookie. Otherwise GetDataObjectEvent runs. Opting out
        /// gives E_NOINTERFACE. Success needs a first entry with a parent, whose parent ID list is
        /// sent together with the relative lists of all entries, plus any extra formats.
        /// </summary>
        private void OnGetDataObject(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var items = GetDataObjects(e);
            var hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            GetOnDemandDataObjectEventArgs newCustomEvent = new GetOnDemandDataObjectEventArgs(folder, items, hwnd);
            folder.OnGetOnDemandDataObjectEvent(this, newCustomEvent);
            var dataObject = newCustomEvent.DataObject;
            if(dataObject != null)
            {
                dataObject.Folder = folder;
                dataObject.Items = items;
                dataObject.Hwnd = hwnd;
                if(dataObject.AddDefaultFormats)
                {
                    dataObject.AddFormat(OnDemandDataFormat.CF_HDROP);
                    dataObject.AddFormat(OnDemandDataFormat.CFSTR_SHELLIDLIST);
                }
                e.Output.SetValue("IpcCookie", dataObject._ipcCookie);
                e.HResult = 0;
                return;
            }
            GetDataObjectEventArgs newEvent = new GetDataObjectEventArgs(folder, items, hwnd);
            folder.OnGetDataObjectEvent(this, newEvent);
            if (newEvent.DontUseDefaultDataObjects)
            {
                e.HResult = ShellUtilities.E_NOINTERFACE;
            }
            else if (newEvent.DataObjects.Count > 0 && newEvent.DataObjects[0].Parent != null)
            {
                e.Output.SetValue("DataObjectsFolder", newEvent.DataObjects[0].Parent.Data);
                e.Output.SetValue("DataObjects", newEvent.DataObjects.Where((ShellItemIdList o) => o.RelativeFromParent != null).Select((ShellItemIdList o) => o.RelativeFromParent.Data));
                e.HResult = 0;
                if (newEvent.Formats.Count > 0)
                {
                    List<object> formatList = new List<object>();
                    foreach (var fmtPair in newEvent.Formats)
                    {
                        var fmt = new IpcDictionary();
                        fmt.SetValue("Format", fmtPair.Key);
                        fmt.SetValue("Data", fmtPair.Value);
                        formatList.Add(fmt);
                    }
                    e.Output.SetValue("Formats", formatList);
                }
            }
        }

        /// <summary>
        /// A type equal to the enum default is treated as absent and ignored. Properties are
        /// returned only when the handler marked a change.
        /// </summary>
        private void OnGetFileDialogProperties(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var type = e.Input.GetValue<FileDialogEventType>("Type", default(FileDialogEventType));
            if (type == default(FileDialogEventType))
                return;

            GetFileDialogPropertiesEventArgs newEvent = new GetFileDialogPropertiesEventArgs(folder, type);
            folder.OnGetFileDialogPropertiesEvent(this, newEvent);

            if (newEvent._changed)
            {
                e.Output.SetValue("Properties", (int)newEvent.Properties);
                e.HResult = 0;
            }
        }

        /// <summary>
        /// A null name, from GetNullifiedValue, ends the command without a reply. A length is sent
        /// only when the handler marked a change.
        /// </summary>
        private void OnNameGetMaxLength(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var name = e.Input.GetNullifiedValue("Name");
            if (name == null)
                return;

            GetNameMaxLengthEventArgs newEvent = new GetNameMaxLengthEventArgs(folder, name);
            folder.OnGetNameMaxLengthEvent(this, newEvent);

            if (newEvent._changed)
            {
                e.Output.SetValue("MaxLength", newEvent.MaxLength);
                e.HResult = 0;
            }
        }

        /// <summary>
        /// Both character sets are sent together, and only when the handler marked a change.
        /// </summary>
        private void OnGetNameValidCharacters(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            GetNameValidCharactersEventArgs newEvent = new GetNameValidCharactersEventArgs(folder);
            folder.OnGetNameValidCharactersEvent(this, newEvent);
            if (newEvent._changed)
            {
                e.Output.SetValue("ValidChars", newEvent.ValidCharacters);
                e.Output.SetValue("InvalidChars", newEvent.InvalidCharacters);
                e.HResult = 0;
            }
        }

        /// <summary>
        /// Accepts only the five drag-related native command ids; any other id returns without a
        /// reply. _changed is cleared after the input values are assigned, so a reply is sent only
        /// when the folder's handler marks a change.
        /// </summary>
        private void OnDragDropGetParams(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var command = e.Input.GetValue<IpcServer.PROXY_DICTIONARY_COMMAND_ID>("Command", IpcServer.PROXY_DICTIONARY_COMMAND_ID.IDCI_Min);
            DragDropTargetEventType type = DragDropTargetEventType.DragEnter;
            switch (command)
            {
                case IpcServer.PROXY_DICTIONARY_COMMAND_ID.IDCI_DFM_DIDDRAGDROP:
                type = DragDropTargetEventType.Prepare;
                break;
                case IpcServer.PROXY_DICTIONARY_COMMAND_ID.IDCI_DragEnter:
                type = DragDropTargetEventType.DragEnter;
                break;
                case IpcServer.PROXY_DICTIONARY_COMMAND_ID.IDCI_DragLeave:
                type = DragDropTargetEventType.DragLeave;
                break;
                case IpcServer.PROXY_DICTIONARY_COMMAND_ID.IDCI_DragOver:
                type = DragDropTargetEventType.DragOver;
                break;
                case IpcServer.PROXY_DICTIONARY_COMMAND_ID.IDCI_Drop:
                type = DragDropTargetEventType.DragDrop;
                break;
                default:
                return;
            }
            GetDragDropParametersEventArgs newEvent = new GetDragDropParametersEventArgs(folder, type);
            newEvent.StreamsAreRealized = e.Input.GetValue<bool>("StreamsAreRealized", false);
            newEvent.BufferSize = e.Input.GetValue<int>("BufferSize", 1040384);
            newEvent._changed = false;
            folder.OnGetDragDropParametersEvent(this, newEvent);
            if (newEvent._changed)
            {
                e.Output.SetValue("StreamsAreRealized", newEvent.StreamsAreRealized);
                e.Output.SetValue("BufferSize", newEvent.BufferSize);
                e.HResult = 0;
            }
        }

        /// <summary>
        /// Polls the view for an entry whose FileSystemPath matches the path ignoring case, in view
        /// order. The loop sleeps 100 ms between tries and gives up after the try made with the
        /// counter at 51. That is 52 searches and about 5.1 s of sleeping, and then E_FAIL is
        /// returned. On a match the selection is cleared, and the item is selected and also put
        /// into edit mode when NMCSAEI_EDIT is set.
        /// </summary>
        protected virtual int SelectAndEditItem(FolderView folderView, NMCSAEI_FLAGS flags, string path)
        {
            if (folderView == null)
                throw new ArgumentNullException("folderView");

            if (path == null)
                throw new ArgumentNullException("path");

            SVSIF svsiFlag = SVSIF.SVSI_SELECT;
            if (flags.HasFlag(NMCSAEI_FLAGS.NMCSAEI_EDIT))
            {
                svsiFlag |= SVSIF.SVSI_EDIT;
            }
            int foundIndex = -1;
            int edit = 0;
            while (true)
            {
                foundIndex = folderView.GetItemIndex(i => i.GetPropertyValue<string>(
                    PropertyStore.FileSystemPath, null).EqualsIgnoreCase(path, false), SVGIO.SVGIO_FLAG_VIEWORDER, false);

                if (foundIndex >= 0)
                    break;

                if (edit > 50)
                    break;

                Thread.Sleep(100);
                edit++;
            }
            if (foundIndex < 0)
                return ShellUtilities.E_FAIL;

            int hr = folderView.DeselectAllItems(false);
            hr = folderView.SelectItem(foundIndex, svsiFlag, false);
            return hr;
        }

        /// <summary>
        /// If the folder's event handles the request, nothing more happens. Otherwise, for items
        /// with a file system path, an STA task is started and not awaited. It sends an
        /// update-directory notification for the folder, finds the folder's view from a cloned
        /// ShellContext, and selects the item there. HResult is set to 0 before that task
        /// completes.
        /// </summary>
        private void OnSelectAndEditItem(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            byte[] pidl = e.Input.GetValue<byte[]>("Item", null);
            if (pidl == null || pidl.Length == 0)
                return;
            ShellItemIdList idList = new ShellItemIdList(pidl);
            NMCSAEI_FLAGS flags = e.Input.GetValue<NMCSAEI_FLAGS>("Flags", NMCSAEI_FLAGS.NMCSAEI_SELECT);
            SelectAndEditItemEventArgs newEvent = new SelectAndEditItemEventArgs(folder, idList, flags);
            folder.OnSelectAndEditItemEvent(this, newEvent);
            if (!newEvent.Handled)
            {
                var path = idList.GetFileSystemPath();
                if(path != null)
                {
                    ShellContext ctx = ShellContext.Current.Clone();
                    TaskUtilities.Forget(TaskUtilities.StartSTAThreadTask<Task>(async () =>
                    {
                        ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEDIR, SHCNF.SHCNF_FLUSH, folder.IdList);
                        
                        ShellBoostView view = await ctx.GetShellBoostViewAsync(folder).ConfigureAwait(false);
                        FolderView fv = view?.FolderView;
                        if (fv != null)
                        {
                            int hr = SelectAndEditItem(fv, flags, path);
                        }
                    }), new Type[] { typeof(Exception) });
                }

            }
            e.HResult = 0;
        }

        /// <summary>
        /// An unparsable "Key" ends the command without a reply. Name, flags and default width are
        /// sent only when the handler's HResult is 0; any other handler HResult is passed back as
        /// is.
        /// </summary>
        private void OnGetDynamicColumnDetails(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            PropertyKey? pk = PropertyKey.FromString(e.Input.GetValue<string>("Key", null), true);
            if (pk == null)
                return;

            GetDynamicColumnDetailsEventArgs newEvent = new GetDynamicColumnDetailsEventArgs(folder, pk.Value);
            folder.OnGetDynamicColumnDetailsEvent(this, newEvent);

            e.HResult = newEvent.HResult;
            if (newEvent.HResult == 0)
            {
                e.Output.SetValue("Name", newEvent.Name);
                e.Output.SetValue("Flags", (object)newEvent.Flags);
                e.Output.SetValue("DefaultWidth", newEvent.DefaultWidth);
            }
        }

        /// <summary>
        /// With a selection, only the first selected item's URI is used; with none, the folder's
        /// own. A null URI leaves HResult unchanged.
        /// </summary>
        private void OnGetUri(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var dataObjects = GetDataObjects(e);
            WinShell.URI_CREATE_FLAGS flags;
            Uri uri;
            if (dataObjects.Count == 0)
            {
                uri = folder.GetUri(out flags);
            }
            else
            {
                uri = dataObjects[0].GetUri(out flags);
            }

            if(uri != null)
            {
                e.Output.SetValue("Uri", uri.ToString());
                e.Output.SetValue("Flags", flags);
                e.HResult = 0;
            }
        }

        /// <summary>
        /// A type at or below zero is ignored. Each column dictionary with a parsable key becomes a
        /// ShellColumn with HasChanged reset, so only the handler's edits count. If the handler
        /// reports changes, deleted columns are dropped, and unchanged ones too unless Reset is
        /// set. Zero or empty values are omitted. For example, three columns with one edited and no
        /// reset send one dictionary.
        /// </summary>
        private void OnManageColumns(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            IpcServer.MANAGE_COLUMNS_EVENT_TYPE type = e.Input.GetValue<IpcServer.MANAGE_COLUMNS_EVENT_TYPE>("Type", IpcServer.MANAGE_COLUMNS_EVENT_TYPE.MCET_Min);
            if (type <= 0)
                return;

            object columnsInput;
            object[] columnDics;
            if (e.Input.TryGetValue("Columns", out columnsInput)
                && ((columnDics = (columnsInput as object[])) != null))
            {
                List<ShellColumn> sourceColumns = new List<ShellColumn>();
                foreach(var element in columnDics)
                {
                    using (var cd = IpcDictionary.FromValue(element))
                    {
                        if (cd != null)
                        {
                            var pk = PropertyKey.FromString(cd.GetValue<string>("Key", null), false);
                            if (pk != null)
                            {
                                ShellColumn col = new ShellColumn(pk.Value);
                                col.State = (CM_STATE)cd.GetValue<int>("State", 0);
                                col.Width = cd.GetValue<int>("Width", 0);
                                col.DefaultWidth = cd.GetValue<int>("DefaultWidth", 0);
                                col.IdealWidth = cd.GetValue<int>("IdealWidth", 0);
                                col.Name = cd.GetValue<string>("Name", null);
                                col.HasChanged = false;
                                sourceColumns.Add(col);
                            }
                        }
                    }
                }

                var columnsEvent = new ManageColumnsEventArgs((ManageColumnsEventType)type, folder, sourceColumns);
                folder.OnManageColumnsEvent(this, columnsEvent);

                if (columnsEvent.HasChanged)
                {
                    if (columnsEvent.Columns.Count > 0)
                    {
                        bool reset = columnsEvent.Reset;
                        if (reset)
                        {
                            e.Output.SetValue("Reset", true);
                        }
                        List<object> columnDictionaries = new List<object>();
                        foreach(var column in columnsEvent.Columns)
                        {
                            if (column.IsDeleted)
                                continue;

                            if(!reset && !column.HasChanged)
                            {
                                continue;
                            }

                            var cd = new IpcDictionary();
                            cd.SetValue("Key", column.PropertyKey.ToValueString());
                            if (!string.IsNullOrEmpty(column.Name))
                                cd.SetValue("Name", column.Name);
                            if (column.State != 0)
                                cd.SetValue("State", (int)column.State);
                            if (column.Width != 0)
                                cd.SetValue("Width", column.Width);
                            if (column.IdealWidth != 0)
                                cd.SetValue("IdealWidth", column.IdealWidth);
                            if (column.DefaultWidth != 0)
                                cd.SetValue("DefaultWidth", column.DefaultWidth);
                            columnDictionaries.Add(cd);
                        }
                        e.Output.SetValue("Columns", columnDictionaries);
                    }
                    e.HResult = columnsEvent.HResult;
                }
                else
                {
                    // With no change reported, a non-zero handler HResult is still forwarded so
                    // failures reach the proxy.
                    if (columnsEvent.HResult != 0)
                    {
                        e.HResult = columnsEvent.HResult;
                    }
                }
            }
        }

        /// <summary>
        /// A type at or below zero is ignored. Settings go back only when the handler marked a
        /// change. EmptyText is cut to its first 512 characters, and the grouping key is written
        /// only when one is set.
        /// </summary>
        private void OnGetFolderSettings(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            IpcServer.GET_FOLDER_SETTINGS_EVENT_TYPE type = e.Input.GetValue<IpcServer.GET_FOLDER_SETTINGS_EVENT_TYPE>("Type", IpcServer.GET_FOLDER_SETTINGS_EVENT_TYPE.GFSET_Min);
            if (type <= 0)
                return;

            var gfsEvents = new GetFolderSettingsEventArgs((GetFolderSettingsEventType)type, folder, e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero));
            folder.OnGetFolderSettingsEvent(this, gfsEvents);

            if (gfsEvents.HasChanged)
            {
                e.Output.SetValue("ViewMode", (int)gfsEvents.ViewMode);
                e.Output.SetValue("IconSize", gfsEvents.IconSize);
                if (gfsEvents.EmptyText != null)
                {
                    if (gfsEvents.EmptyText.Length > 512)
                    {
                        gfsEvents.EmptyText = gfsEvents.EmptyText.Substring(0, 512);
                    }
                    e.Output.SetValue("EmptyText", gfsEvents.EmptyText);
                }
                e.Output.SetValue("FolderFlags", (int)gfsEvents.Flags);
                e.Output.SetValue("GroupSubsetCount", gfsEvents.GroupSubsetCount);
                if (!gfsEvents.GroupByKey.IsNull)
                {
                    e.Output.SetValue("GroupByKey", gfsEvents.GroupByKey.ToValueString());
                    if (gfsEvents.GroupByDirection != ListSortDirection.Ascending)
                        e.Output.SetValue("GroupByDirection", gfsEvents.GroupByDirection == ListSortDirection.Ascending);
                }
                e.HResult = gfsEvents.HResult;
            }
            else
            {
                if (gfsEvents.HResult != 0)
                {
                    e.HResult = gfsEvents.HResult;
                }
            }
        }

        /// <summary>
        /// Selects the event-args subclass that carries a Response for share-violation and
        /// overwrite events. An options value of -1 means the dialog is not a common dialog, and
        /// options are then reset to default. "Items" and "Results" each accept either an array of
        /// ID-list byte arrays or a single byte array; an empty array list becomes null.
        /// </summary>
        private void OnFileDialogEvent(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            IpcServer.FILE_DIALOG_EVENT_TYPE type = e.Input.GetValue<IpcServer.FILE_DIALOG_EVENT_TYPE>("Type", IpcServer.FILE_DIALOG_EVENT_TYPE.FDET_Min);
            if (type <= 0)
                return;

            FileDialogEventArgs fdEvent;
            switch(type)
            {
                case IpcServer.FILE_DIALOG_EVENT_TYPE.FDET_OnShareViolation:
                fdEvent = new ShareViolationFileDialogEventArgs((FileDialogEventType)type, folder);
                break;
                case IpcServer.FILE_DIALOG_EVENT_TYPE.FDET_OnOverwrite:
                fdEvent = new OverwriteFileDialogEventArgs((FileDialogEventType)type, folder);
                break;
                default:
                fdEvent = new FileDialogEventArgs((FileDialogEventType)type, folder);
                break;
            }

            fdEvent.LParam = e.Input.GetValue<long>("lParam", 0L);
            fdEvent.ViewFlags = e.Input.GetValue<CDB2GVF>("ViewFlags", default(CDB2GVF));
            fdEvent.Options = e.Input.GetValue<FILEOPENDIALOGOPTIONS>("Options", default(FILEOPENDIALOGOPTIONS));
            if(fdEvent.Options == (FILEOPENDIALOGOPTIONS)(-1))
            {
                fdEvent.Options = default(FILEOPENDIALOGOPTIONS);
                fdEvent.IsCommonDialog = false;
            }
            else
            {
                fdEvent.IsCommonDialog = true;
            }
            
            fdEvent.FileTypeIndex = e.Input.GetValue<int>("FileTypeIndex", -1);
            fdEvent.FileName = e.Input.GetNullifiedValue("FileName");
            fdEvent.Hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);

            object itemsInput;
            byte[] pidI;
            object[] pidsI;
            if (e.Input.TryGetValue("Items", out itemsInput))
            {
                pidsI = itemsInput as object[];
                if (pidsI != null)
                {
                    var idLists = new List<ShellItemIdList>();
                    foreach (var pidI2 in pidsI)
                    {
                        var pidX = pidI2 as byte[];
                        if(pidX != null)
                        {
                            idLists.Add(new ShellItemIdList(pidX));
                        }
                    }
                    fdEvent.ItemsIdLists = idLists.Count > 0 ? idLists.ToArray() : null;
                }
                else
                {
                    pidI = itemsInput as byte[];
                    if (pidI != null && pidI.Length > 0)
                    {
                        fdEvent.ItemsIdLists = new ShellItemIdList[]
                        {
                            new ShellItemIdList(pidI)
                        };
                    }
                }
            }

            object resultsInput;
            byte[] pidR;
            object[] pidsR;
            if (e.Input.TryGetValue("Results", out resultsInput))
            {
                pidsR = resultsInput as object[];
                if (pidsR != null)
                {
                    var idLists = new List<ShellItemIdList>();
                    foreach (var pidI2 in pidsR)
                    {
                        var pidR2 = pidI2 as byte[];
                        if(pidR2 != null)
                        {
                            idLists.Add(new ShellItemIdList(pidR2));
                        }
                    }
                    fdEvent.ResultsIdLists = idLists.Count > 0 ? idLists.ToArray() : null;
                }
                else
                {
                    pidR = resultsInput as byte[];
                    if (pidR != null && pidR.Length > 0)
                    {
                        fdEvent.ResultsIdLists = new ShellItemIdList[]
                        {
                            new ShellItemIdList(pidR)
                        };
                    }
                }
            }

            pidI = e.Input.GetValue<byte[]>("Folder", null);
            if (pidI != null && pidI.Length > 0)
            {
                fdEvent.FolderIdList = new ShellItemIdList(pidI);
            }

            pidI = e.Input.GetValue<byte[]>("CurrentSelection", null);
            if (pidI != null && pidI.Length > 0)
            {
                fdEvent.CurrentSelectionIdList = new ShellItemIdList(pidI);
            }

            // The event is registered per client process before the handler runs and cleared
            // afterwards only for OnClosed, so the latest dialog event stays readable between
            // calls. The finally block applies that rule even when the handler throws.
            ShellContext.SetLastFileDialogEventArgs(e.ClientProcessId, fdEvent);
            try
            {
                folder.OnFileDialogEvent(this, fdEvent);
            }
            finally
            {
                if(fdEvent.Type == FileDialogEventType.OnClosed)
                {
                    ShellContext.SetLastFileDialogEventArgs(e.ClientProcessId, null);
                }
            }
            e.HResult = fdEvent.HResult;

            switch (type)
            {
                case IpcServer.FILE_DIALOG_EVENT_TYPE.FDET_OnShareViolation:
                {
                    ShareViolationFileDialogEventArgs fdEvent2 = (ShareViolationFileDialogEventArgs)fdEvent;
                    if(fdEvent2.Response != null)
                    {
                        e.Output.SetValue("Response", (int)fdEvent2.Response.Value);
                    }
                    break;
                }
                case IpcServer.FILE_DIALOG_EVENT_TYPE.FDET_OnOverwrite:
                {
                    OverwriteFileDialogEventArgs fdEvent2 = (OverwriteFileDialogEventArgs)fdEvent;
                    if (fdEvent2.Response != null)
                    {
                        e.Output.SetValue("Response", (int)fdEvent2.Response.Value);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the information bar from the input Guid and message and passes the chosen
        /// command id to the folder. No HResult is set here.
        /// </summary>
        private void HandleInfoBarMenu(IpcServerDictionaryCommandEventArgs e, ShellFolder folder)
        {
            var id = e.Input.GetValue<Guid>("Guid", Guid.Empty);
            var message = e.Input.GetValue<string>("Message", null);
            IntPtr hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            int commandId = e.Input.GetValue<int>("Id", 0);
            InformationBar.RoInformationBar ibm = new InformationBar.RoInformationBar(id, message);
            folder.HandleInformationBarMenu(ibm, hwnd, commandId);
        }

        /// <summary>
        /// Same flow as MoveItem: the destination parent is optional, the parent folder performs
        /// the operation, and a new ID list is returned as "Pidl".
        /// </summary>
        private void OnRecycleItem(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            var newEvent = new ShellOperationEventArgs();
            newEvent.Operation = ShellOperation.RecycleItem;
            newEvent.Flags = e.Input.GetValue<TRANSFER_SOURCE_FLAGS>("Flags", TRANSFER_SOURCE_FLAGS.TSF_NORMAL);
            newEvent.Item = item;
            byte[] parentPidl = e.Input.GetValue<byte[]>("Parent", null);
            if (parentPidl != null && parentPidl.Length > 0)
            {
                newEvent.ParentIdList = new ShellItemIdList(parentPidl);
            }

            item.Parent.OnOperate(newEvent);
            if (newEvent.NewIdList != null)
            {
                e.Output.SetValue("Pidl", newEvent.NewIdList.Data);
            }
            e.HResult = newEvent.HResult;
        }

        /// <summary>
        /// Requires a "Folder" ID list that resolves. The existing menu is rebuilt from "Items",
        /// and a fresh menu is registered under a cookie that UnmergeMenu later uses to find it.
        /// The item merges its view menu into the fresh menu, which is then returned, and removed
        /// or changed ids are translated for the proxy.
        /// </summary>
        private void OnMergeMenu(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            byte[] cparidl = e.Input.GetValue<byte[]>("Folder", null);
            if (cparidl != null && cparidl.Length > 0)
            {
                ShellFolder existingFolder = GetFolder(new ShellItemIdList(cparidl));
                if (existingFolder != null)
                {
                    ShellMenu existingMenu = ShellMenu.FromIpcValue(this, CMF.CMF_NORMAL, e.Input.GetValue<object>("Items", null), ShellMenuMergeType.Menu);

                    ShellMenu menu = new ShellMenu(this, ShellMenuMergeType.Menu);
                    var ipcCookie = IpcCookie.AssociateShellMenu(menu);
                    e.Output.SetValue("IpcCookie", ipcCookie);
                    item.MergeViewMenu(existingFolder, existingMenu, menu);
                    e.Output.SetValue("Items", menu);
                    AddRemovedAndChangesIds(e.Output, existingMenu, menu);
                    e.HResult = 0;
                }
            }
        }

        /// <summary>
        /// Finds the menu registered by OnMergeMenu through its cookie. HResult becomes 0 whenever
        /// the folder resolves, even if "Items" could not be turned into a menu.
        /// </summary>
        private void OnUnmergeMenu(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            byte[] cparidl = e.Input.GetValue<byte[]>("Folder", null);
            long cookie = e.Input.GetValue<long>("IpcCookie", 0L);
            ShellMenu menu = IpcCookie.GetShellMenu(cookie, true);
            if (menu != null)
            { 
                if (cparidl != null && cparidl.Length > 0)
                {
                    ShellFolder existingFolder = GetFolder(new ShellItemIdList(cparidl));
                    if (existingFolder != null)
                    {
                        ShellMenu menuToUnmerge = ShellMenu.FromIpcValue(this, CMF.CMF_NORMAL, e.Input.GetValue<object>("Items", null), ShellMenuMergeType.Menu);
                        if (menuToUnmerge != null)
                        {
                            item.UnmergeViewMenu(existingFolder, menuToUnmerge, menu);
                            AddRemovedAndChangesIds(e.Output, menuToUnmerge, menu);
                        }
                        e.HResult = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Ids recorded on the new menu in RemovedIds and ChangedStates are looked up in the
        /// existing menu and translated to that menu's MenuId values; ids it does not know are
        /// dropped. Both collections are then cleared, so the next merge on the same menu reports
        /// only its own changes.
        /// </summary>
        private static void AddRemovedAndChangesIds(IpcDictionary dic, ShellMenu existingMenu, ShellMenu menu)
        {
            var removal = new List<int>();
            foreach(var removingId in menu.RemovedIds)
            {
                var existing = existingMenu.GetById(removingId);
                if (existing != null)
                    removal.Add(existing.MenuId);
            }

            if (removal.Count > 0)
                dic.SetValue("RemoveIds", removal.ToArray());

            var changing = new List<object>();
            foreach (var kvp in menu.ChangedStates)
            {
                var existing = existingMenu.GetById(kvp.Key);
                if (existing != null)
                {
                    var changed = new IpcDictionary();
                    changed.SetValue("Id", existing.MenuId);
                    changed.SetValue("State", kvp.Value);
                    changing.Add(changed);
                }
            }

            if (changing.Count > 0)
                dic.SetValue("ChangedStates", changing);

            menu.RemovedIds.Clear();
            menu.ChangedStates.Clear();

            // If "Items" reads back as an object array, the "Before" id of each item dictionary at
            // zero or above is rewritten to the matching existing entry's MenuId, so insert
            // positions refer to the proxy's own ids.
            object[] itemDics = dic.GetValue<object[]>("Items", null);
            if (itemDics != null)
            {
                foreach (var newMenuItem in itemDics.OfType<IpcDictionary>())
                {
                    int id = newMenuItem.GetValue<int>("Before", -1);
                    if (id >= 0)
                    {
                        ShellMenuItem affected = existingMenu.GetById(id);
                        if(affected != null)
                        {
                            newMenuItem.SetValue("Before", affected.MenuId);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The folder comes from "Folder", or from the first folder in the selection when there is
        /// no item. Flags go back only when the folder or item actually changed them.
        /// </summary>
        private void OnModifyContextMenuFlags(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            IntPtr hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            CMF flags = e.Input.GetValue<CMF>("Flags", CMF.CMF_NORMAL);
            List<ShellItem> items = GetDataObjects(e);
            ShellFolder folder = GetFolder(e, item, items);
            if (folder != null)
            {
                CMF outputFlags;
                if(item == null)
                {
                    outputFlags = folder.ModifyContextMenuFlags(folder, hwnd, items, flags);
                }
                else
                {
                    outputFlags = item.ModifyContextMenuFlags(folder, hwnd, items, flags);
                }
                if (outputFlags != flags)
                {
                    e.Output.SetValue("Flags", outputFlags);
                    e.HResult = 0;
                }
            }
        }

        /// <summary>
        /// Falls back to the folder when there is no item. A false result from
        /// ShowDefaultContextMenu sets HResult 0, while true leaves the proxy's value.
        /// </summary>
        private void OnQueryContextMenu(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            IntPtr hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            List<ShellItem> items = GetDataObjects(e);
            if (item == null)
            {
                item = GetFolder(e, item, items);
            }

            if (item == null)
                return;

            bool ok = item.ShowDefaultContextMenu(hwnd, items);

            if (!ok)
            {
                e.HResult = 0;
            }
        }

        /// <summary>
        /// The plain merge message creates a new CompositeMenu and returns its cookie. Top and
        /// bottom merges attach to the composite named by the "IpcCookie" input. Without that
        /// cookie, their menus are not recorded, and GetVerb and InvokeCommand cannot find their
        /// items.
        /// </summary>
        private void SetContextMenu(IpcServerDictionaryCommandEventArgs e, IpcServer.DFM_MESSAGE msg, ShellMenu appendMenu)
        {
            CompositeMenu composite;
            switch (msg)
            {
                case IpcServer.DFM_MESSAGE.DFM_MERGECONTEXTMENU_TOP:
                    composite = GetCompositeMenu(e);
                    if (composite != null)
                    {
                        composite.Top = appendMenu;
                    }
                    break;
                case IpcServer.DFM_MESSAGE.DFM_MERGECONTEXTMENU_BOTTOM:
                    composite = GetCompositeMenu(e);
                    if (composite != null)
                    {
                        composite.Bottom = appendMenu;
                    }
                    break;
                default:
                    {
                        composite = new CompositeMenu();
                        composite.Menu = appendMenu;
                        e.Output.SetValue("IpcCookie", composite._ipcCookie);
                        break;
                    }
            }
        }

        private CompositeMenu GetCompositeMenu(IpcServerDictionaryCommandEventArgs e)
        {
            long cookie = e.Input.GetValue<long>("IpcCookie", 0L);
            if (cookie == 0L)
                return null;
            return IpcCookie.GetCompositeMenu(cookie, true);
        }

        /// <summary>
        /// Yields the composite's menus in the fixed order top, bottom, main, skipping nulls. That
        /// order decides which menu answers first in GetVerb and InvokeCommand.
        /// </summary>
        private IEnumerable<ShellMenu> GetContextMenus(IpcServerDictionaryCommandEventArgs e)
        {
            CompositeMenu composite = GetCompositeMenu(e);
            if (composite == null)
                yield break;

            if (composite.Top != null)
                yield return composite.Top;
            if (composite.Bottom != null)
                yield return composite.Bottom;
            if (composite.Menu != null)
                yield return composite.Menu;
        }

        /// <summary>
        /// An explicit "Folder" ID list wins. Only when it is absent or unresolved, and there is no
        /// item, is the first folder in the selection used.
        /// </summary>
        private ShellFolder GetFolder(IpcServerDictionaryCommandEventArgs e, ShellItem item, IEnumerable<ShellItem> items)
        {
            ShellFolder folder = null;
            byte[] pidl = e.Input.GetValue<byte[]>("Folder", null);
            if (pidl != null && pidl.Length > 0)
            {
                folder = GetFolder(new ShellItemIdList(pidl));
            }
            if (folder == null && item == null && items != null)
            {
                folder = items.OfType<ShellFolder>().FirstOrDefault();
            }

            return folder;
        }

        /// <summary>
        /// The DFM message selects top, bottom or main merge. New menu ids start right after the
        /// proxy's last id; for example, LastId 40 makes the first new id 41. Each branch records
        /// the menu in the composite first, then raises the folder's OnMergingContextMenu, then
        /// asks the item, or the folder when there is none, to merge.
        /// </summary>
        private void OnMergeContextMenu(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            IpcServer.DFM_MESSAGE msg = e.Input.GetValue<IpcServer.DFM_MESSAGE>("Message", IpcServer.DFM_MESSAGE.DFM_MERGECONTEXTMENU);
            IntPtr hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            CMF flags = e.Input.GetValue<CMF>("Flags", CMF.CMF_NORMAL);
            int lastId = e.Input.GetValue<int>("LastId", 0);
            List<ShellItem> items = GetDataObjects(e);
            ShellFolder folder = GetFolder(e, item, items);
            if (folder != null)
            {
                ShellMenuMergeType mergeType;
                switch (msg)
                {
                    case IpcServer.DFM_MESSAGE.DFM_MERGECONTEXTMENU_TOP:
                        mergeType = ShellMenuMergeType.ContextMenuTop;
                        break;
                    case IpcServer.DFM_MESSAGE.DFM_MERGECONTEXTMENU_BOTTOM:
                        mergeType = ShellMenuMergeType.ContextMenuBottom;
                        break;
                    default:
                        mergeType = ShellMenuMergeType.ContextMenu;
                        break;
                }
                ShellMenu existingMenu = ShellMenu.FromIpcValue(this, flags, e.Input.GetValue<object>("Items", null), mergeType);

                ShellMenu menu = new ShellMenu(this, mergeType);
                menu.CurrentId = lastId + 1;

                MergingContextMenuEventArgs newEvent = new MergingContextMenuEventArgs(mergeType, folder, items, existingMenu, menu);
                newEvent.Hwnd = hwnd;
                newEvent.Options = flags;
                switch (msg)
                {
                    case IpcServer.DFM_MESSAGE.DFM_MERGECONTEXTMENU_TOP:
                        SetContextMenu(e, msg, menu);
                        folder.OnMergingContextMenu(this, newEvent);
                        if (item == null)
                        {
                            folder.MergeContextMenuTop(folder, items, existingMenu, menu);
                        }
                        else
                        {
                            item.MergeContextMenuTop(folder, items, existingMenu, menu);
                        }
                        break;

                    case IpcServer.DFM_MESSAGE.DFM_MERGECONTEXTMENU_BOTTOM:
                        SetContextMenu(e, msg, menu);
                        folder.OnMergingContextMenu(this, newEvent);
                        if (item == null)
                        {
                            folder.MergeContextMenuBottom(folder, items, existingMenu, menu);
                        }
                        else
                        {
                            item.MergeContextMenuBottom(folder, items, existingMenu, menu);
                        }
                        break;

                    default:
                        SetContextMenu(e, msg, menu);
                        folder.OnMergingContextMenu(this, newEvent);
                        if (item == null)
                        {
                            folder.MergeContextMenu(folder, items, existingMenu, menu);
                        }
                        else
                        {
                            item.MergeContextMenu(folder, items, existingMenu, menu);
                        }
                        // Only the main merge with an empty selection adds the New submenu, to the
                        // folder when there is no item, or to the item when it is a folder.
                        if (items.Count == 0)
                        {
                            if(item == null)
                            {
                                AddNewMenuToMenu(folder, menu);
                            }
                            else
                            {
                                AddNewMenuToMenu(item as ShellFolder, menu);
                            }
                        }
                        break;
                }

                e.Output.SetValue("Items", menu);
                AddRemovedAndChangesIds(e.Output, existingMenu, menu);
                e.HResult = 0;
            }
        }

        private static void AddNewMenuToMenu(ShellFolder folder, ShellMenu appendMenu)
        {
            if (folder == null || appendMenu == null)
                return;
            folder.AddNewMenuToMenu(appendMenu);
        }

        /// <summary>
        /// Searches the composite's menus in order for the requested id. A verb or help text is
        /// returned from the first matching item that has a non-blank value; a validate request
        /// succeeds on the first match. A validate request without a match ends with HResult 1.
        /// </summary>
        private void OnGetVerb(IpcServerDictionaryCommandEventArgs e)
        {
            GCS type = e.Input.GetValue<GCS>("Type", GCS.GCS_INVALID);
            if (type == GCS.GCS_INVALID)
                return;

            int id = e.Input.GetValue<int>("Id", int.MaxValue);
            List<ShellItem> items = GetDataObjects(e);
            INNER_MENU_TYPE innerMenu = e.Input.GetValue<INNER_MENU_TYPE>("InnerMenuType", INNER_MENU_TYPE.INNER_MENU_TYPE_NONE);
            int innerMenuOffset = e.Input.GetValue<int>("InnerMenuOffset", -1);

            foreach (ShellMenu menu in GetContextMenus(e))
            {
                ShellMenuItem item = menu.GetById(id);
                if (item != null)
                {
                    switch (type)
                    {
                        case GCS.GCS_VERBA:
                        case GCS.GCS_VERBW:
                            if (!string.IsNullOrWhiteSpace(item.Verb))
                            {
                                e.Output.SetValue("Verb", item.Verb);
                                e.HResult = 0;
                                return;
                            }
                            break;
                        case GCS.GCS_HELPTEXTA:
                        case GCS.GCS_HELPTEXTW:
                            if (!string.IsNullOrWhiteSpace(item.Help))
                            {
                                e.Output.SetValue("Help", item.Help);
                                e.HResult = 0;
                                return;
                            }
                            break;

                        case GCS.GCS_VALIDATEA:
                        case GCS.GCS_VALIDATEW:
                            e.HResult = 0;
                            return;
                    }
                }
            }

            if((type == GCS.GCS_VALIDATEW || type == GCS.GCS_VALIDATEA) && e.HResult != 0)
                e.HResult = 1;
        }

        /// <summary>
        /// Requires a resolvable "Folder". The item maps the verb to a command id through the ref
        /// parameter, starting from -1 when "Id" is missing, and the id is sent back only when
        /// mapping succeeds.
        /// </summary>
        private void OnMapCommandName(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            int id = e.Input.GetValue<int>("Id", -1);
            IntPtr hwnd = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            byte[] pidl = e.Input.GetValue<byte[]>("Folder", null);
            if (pidl != null && pidl.Length > 0)
            {
                ShellFolder folder = GetFolder(new ShellItemIdList(pidl));
                if (folder != null)
                {
                    string verb = e.Input.GetValue<string>("Verb", null);
                    if (item.MapContextMenuCommand(folder, hwnd, verb, ref id))
                    {
                        e.Output.SetValue("Id", id);
                        e.HResult = 0;
                    }                    
                }
            }
        }

        /// <summary>
        /// Command handling runs in order until one step succeeds. First, menus containing the id
        /// are invoked with MenuItem set, and it is cleared again in finally. Next, the remaining
        /// menus are invoked without it. Then the item, or the folder when there is none, gets
        /// OnMenuInvoke and counts as successful on HResult 0. Finally, every selected item gets
        /// OnMenuInvoke.
        /// </summary>
        private void OnInvokeCommand(IpcServerDictionaryCommandEventArgs e, ShellItem item)
        {
            int id = e.Input.GetValue<int>("Id", int.MaxValue);
            ShellMenuInvokeEventArgs newEvent = new ShellMenuInvokeEventArgs();
            newEvent.Mask = e.Input.GetValue<CMIC_MASK>("Mask", default(CMIC_MASK));
            newEvent.Command = (DFM_CMD)id;
            newEvent.HwndOwner = e.Input.GetValue<IntPtr>("Hwnd", IntPtr.Zero);
            newEvent.IconHandle = e.Input.GetValue<IntPtr>("Icon", IntPtr.Zero);
            newEvent.Title = e.Input.GetValue<string>("Title", null);
            newEvent.Verb = e.Input.GetValue<string>("Verb", null);
            newEvent.Parameters = e.Input.GetValue<string>("Parameters", null);
            newEvent.Directory = e.Input.GetValue<string>("Directory", null);
            WinDrawing.Point p = WinDrawing.Point.Empty;
            if ((newEvent.Mask & CMIC_MASK.CMIC_MASK_PTINVOKE) == CMIC_MASK.CMIC_MASK_PTINVOKE)
            {
                p.X = e.Input.GetValue<int>("X", 0);
                p.Y = e.Input.GetValue<int>("Y", 0);
                newEvent.InvokeLocation = p;
            }

            newEvent.Items = GetDataObjects(e);
            newEvent.Folder = GetFolder(e, item, newEvent.Items);

            if(item == null)
            {
                item = newEvent.Folder;
            }

            var rest = new List<ShellMenu>();
            bool invoked = false;
            ShellMenu invokedMenu = null;

            foreach (ShellMenu menu in GetContextMenus(e))
            {
                var menuItem = menu.GetById(id);
                if (menuItem == null)
                {
                    rest.Add(menu);
                    continue;
                }
                    
                newEvent.MenuItem = menuItem;
                try
                {
                    invoked = menu.Invoke(newEvent);
                    if (invoked)
                    {
                        invokedMenu = menu;
                        break;
                    }
                }
                finally
                {
                    newEvent.MenuItem = null;
                }
            }

            if (!invoked)
            {
                foreach(var menu in rest)
                {
                    invoked = menu.Invoke(newEvent);
                    if (invoked)
                    {
                        invokedMenu = menu;
                        break;
                    }
                }
            }

            if(!invoked)
            {
                if(invokedMenu == null && item != null)
                {
                    item.OnMenuInvoke(newEvent);
                    invoked = newEvent.HResult == 0;
                }
            }

            if (!invoked)
            {
                foreach(var theItem in newEvent.Items)
                {
                    theItem.OnMenuInvoke(newEvent);
                }
            }

            e.HResult = newEvent.HResult;
        }

        /// <summary>
        /// The selection comes from three sources: a list already stored under "DataObjects$Cookie"
        /// for this client process; an array of ID-list byte arrays; or one combined byte array
        /// longer than 4 bytes, parsed with FromPointerList. Only the combined form is stored under
        /// the cookie for reuse. IDs that do not resolve are dropped, and the result is never null.
        /// </summary>
        private List<ShellItem> GetDataObjects(IpcServerDictionaryCommandEventArgs e)
        {
            var input = e.Input;
            if (input != null)
            {
                var cookie = input.GetValue<long>("DataObjects$Cookie", 0L);
                object dataObjects;
                if (cookie != 0L)
                {
                    var items = IpcCookie.GetShellItemList(cookie, e.ClientProcessId, true);
                    if (items != null)
                        return items;
                }
                if (input.TryGetValue("DataObjects", out dataObjects))
                {
                    object[] byteDatas = dataObjects as object[];
                    if (byteDatas != null)
                    {
                        var idLists = new List<ShellItem>();
                        foreach (var byteData in byteDatas.OfType<byte[]>())
                        {
                            var idList = new ShellItemIdList(byteData);
                            ShellItem item = GetItem(idList);
                            if (item != null)
                            {
                                idLists.Add(item);
                            }
                        }
                        return idLists;
                    }

                    byte[] singleCombinedData = dataObjects as byte[];
                    if (singleCombinedData != null && singleCombinedData.Length > 4)
                    {
                        var idLists = new List<ShellItem>();
                        foreach (var idList in ShellItemIdList.FromPointerList(singleCombinedData))
                        {
                            ShellItem item = GetItem(idList);
                            if (item != null)
                            {
                                idLists.Add(item);
                            }
                        }
                        if (cookie != 0L)
                            IpcCookie.AssociateShellItemList(cookie, e.ClientProcessId, idLists);
                        return idLists;
                    }
                }
            }
            return new List<ShellItem>();
        }

        /// <summary>
        /// Handles the fixed-shape commands. Ping returns the server's process id. Reset and Skip
        /// act on the enumerator from FolderEnumInit, and Skip stops early at the end but still
        /// reports 0. Dispose drops native cookie associations, and the property-store commands use
        /// the snapshot made by PropertyStoreInit.
        /// </summary>
        private void IpcServer_Command(object sender, IpcServerCommandEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            switch (e.Command)
            {
                case IcpServerCommand.Ping:
                    e.Value = IpcCookie.CurrentProcessId;
                    e.HResult = 0;
                    break;

                case IcpServerCommand.Reset:
                    {
                        IEnumerator<ShellItem> enumerator = IpcCookie.GetShellItemIEnumerator(e.Cookie, e.ClientProcessId, true);
                        if (enumerator != null)
                        {
                            enumerator.Reset();
                        }
                        e.HResult = 0;
                        break;
                    }

                case IcpServerCommand.Skip:
                    {
                        IEnumerator<ShellItem> enumerator = IpcCookie.GetShellItemIEnumerator(e.Cookie, e.ClientProcessId, true);
                        if (enumerator != null)
                        {
                            int count = (int)e.Value;
                            for (int i = 0; i < count; i++)
                            {
                                if (!enumerator.MoveNext())
                                    break;
                            }
                        }
                        e.HResult = 0;
                        break;
                    }

                case IcpServerCommand.Notify:
                    {
                        var notifyEvent = new NotifyEventArgs(e.IdList, (SHCNE)(int)e.Value);
                        PreviewOnNotify(this, notifyEvent);
                        break;
                    }

                // The proxy sends its cache count in Cookie and its timeout in the low 16 bits of
                // Value. The reply keeps a timeout in the low 16 bits, the queued override when
                // one exists. Initialization and cache options are shifted into the bits from 16
                // upward. For example, a received Value of 0x1E gives an effective timeout of 30.
                case IcpServerCommand.FolderInit:
                    {
                        LastProxyCacheCount = e.Cookie;
                        _effectiveProxyCacheTimeout = (int)(e.Value & 0xFFFF);
                        ShellFolder folder = GetFolder(e.IdList);
                        var initEvent = new FolderInitEventArgs(e.IdList, folder, e.HResult);
                        OnFolderInit(this, initEvent);
                        // The FolderInit handler may replace the folder. A null result makes the
                        // command fail only when the handler set a negative HResult.
                        folder = initEvent.Folder;
                        if (folder != null)
                        {
                            e.HResult = 0;
                            uint value = (uint)(_effectiveProxyCacheTimeout & 0xFFFF);
                            if (_proxyCacheTimeout.HasValue)
                            {
                                value = (uint)(_proxyCacheTimeout.Value & 0xFFFF);
                                _proxyCacheTimeout = null;
                            }

                            ShellFolderInitializationOptions initOptions = initEvent.InitializeOptions ?? folder.InitializeOptions;
                            value |= (uint)initOptions << 16;

                            ProxyCacheOptions cacheOptions = initEvent.ProxyCacheOptions ?? ProxyCacheOptions;
                            // The pending clear request is consumed here by swapping the flag to
                            // 0, and value 8 is added to this reply's cache options.
                            if (Interlocked.Exchange(ref _clearProxyCache, 0) != 0)
                            {
                                cacheOptions |= (ProxyCacheOptions)8;
                            }
                            value |= (uint)cacheOptions << 16;
                            e.Value = value;
                        }
                        else
                        {
                            if (initEvent.HResult < 0)
                            {
                                e.HResult = initEvent.HResult;
                            }
                        }
                        break;
                    }

                case IcpServerCommand.Dispose:
                    IpcCookie.RemoveNative(e.Cookie, e.ClientProcessId);
                    e.HResult = 0;
                    break;

                case IcpServerCommand.PropertyStoreInit:
                    OnPropertyStoreInit(e);
                    break;

                case IcpServerCommand.GetDefaultColumn:
                    {
                        ShellFolder folder = GetFolder(e.IdList);
                        if (folder != null)
                        {
                            // Packs both columns into one 64-bit value, sorted column in the high
                            // half and display column in the low half. For example, sorted 2 and
                            // display 0 give 0x0000000200000000. When both are negative, the
                            // handler returns without setting HResult.
                            int sortedColumn = folder.GetDefaultSortedColumn();
                            int displayColumn = folder.GetDefaultDisplayColumn();
                            if (sortedColumn < 0 && displayColumn < 0)
                                return;

                            e.Value = (long)sortedColumn << 32 | (uint)displayColumn;
                            e.HResult = 0;
                        }
                        break;
                    }

                case IcpServerCommand.PropertyStoreCommit:
                    {
                        PropertyStore store = IpcCookie.GetPropertyStore(e.Cookie, e.ClientProcessId, true);
                        if (store != null)
                        {
                            store.Commit();
                        }
                        e.HResult = 0;
                        break;
                    }

                case IcpServerCommand.PropertyStoreGetCount:
                    {
                        PropertyStore store = IpcCookie.GetPropertyStore(e.Cookie, e.ClientProcessId, true);
                        e.Value = store != null ? store.Count : 0;
                        e.HResult = 0;
                        break;
                    }

                case IcpServerCommand.CheckListItemCookie:
                    {
                        List<ShellItem> items = IpcCookie.GetShellItemList(e.Cookie, e.ClientProcessId, true);
                        e.Value = items != null ? 1 : 0;
                        e.HResult = 0;
                        break;
                    }
            }
        }

        /// <summary>
        /// An index past the column count gives E_FAIL. A negative index leaves HResult unchanged.
        /// </summary>
        private void IpcServer_FolderGetColumn(object sender, IpcServerFolderGetColumnEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellFolder folder = GetFolder(e.IdList);
            if (folder != null && e.ColumnIndex >= 0)
            {
                if (e.ColumnIndex >= folder.Columns.Count)
                {
                    e.HResult = ShellUtilities.E_FAIL;
                }
                else
                {
                    e.Property = folder.Columns[e.ColumnIndex].PropertyKey;
                    e.HResult = 0;
                }
            }
        }

        private void IpcServer_FolderGetDefaultColumnState(object sender, IpcServerFolderGetDefaultColumnStateEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellFolder folder = GetFolder(e.IdList);
            if (folder != null && e.ColumnIndex >= 0 && e.ColumnIndex < folder.Columns.Count)
            {
                e.State = folder.Columns[e.ColumnIndex].State;
                e.HResult = 0;
            }
        }

        private void IpcServer_FolderGetPaneState(object sender, IpcServerFolderGetPaneStateEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellFolder folder = GetFolder(e.IdList);
            if (folder != null)
            {
                e.State = folder.GetPaneState(e.Pane);
                e.HResult = 0;
            }
        }

        /// <summary>
        /// Keys in the folder-column format are first mapped to the real column property of the
        /// item's parent, then the item decides writability.
        /// </summary>
        private void IpcServer_ItemIsPropertyWritable(object sender, IpcServerItemIsPropertyWritableEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                PropertyKey pk = GetRealPropertyKey(item.Parent, e.Property);
                e.IsWritable = item.IsPropertyWritable(pk);
                e.HResult = 0;
            }
            else
            {
                LogNotFound(e.IdList, false, null, 0);
            }
        }

        /// <summary>
        /// The PropVariant's inner value is set directly on the item, after column-key mapping,
        /// without going through the parent's OnOperate.
        /// </summary>
        private void IpcServer_ItemSetPropertyValue(object sender, IpcServerItemSetPropertyValueEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                PropertyKey pk = GetRealPropertyKey(item.Parent, e.Property);
                item.SetPropertyValue(pk, e.Value.Value);
                e.HResult = 0;
            }
            else
            {
                LogNotFound(e.IdList, false, null, 0);
            }
        }

        /// <summary>
        /// Converts values that cannot be wrapped as they are. Each association becomes a string
        /// whose first character is '0' plus its numeric Type, followed by its Class; for example,
        /// Type 1 and Class "x" give "1x". A property description list becomes its ToString text.
        /// </summary>
        protected virtual bool TryConvertForPropVariantWrapping(object input, out object output)
        {
            var associations = input as IEnumerable<AssociationElement>;
            if (associations != null)
            {
                var list = new List<string>();
                foreach (var element in associations)
                {
                    char typeChar = (char)('0' + (byte)element.Type);
                    list.Add(typeChar.ToString() + element.Class);
                }
                output = list;
                return true;
            }

            var descriptions = input as PropertyDescriptionList;
            if (descriptions != null)
            {
                output = descriptions.ToString();
                return true;
            }

            output = null;
            return false;
        }

        /// <summary>
        /// Keys whose format id is PSGUID_FOLDER_COLUMNID carry a column index in Id. For example,
        /// Id 2 maps to Columns[2].PropertyKey. With no folder, another format id or an index out
        /// of range, the key is returned unchanged.
        /// </summary>
        private static PropertyKey GetRealPropertyKey(ShellFolder folder, PropertyKey pk)
        {
            if (folder == null)
                return pk;

            if (pk.FormatId != PropertyKey.PSGUID_FOLDER_COLUMNID)
                return pk;

            if (pk.Id < 0 || pk.Id >= folder.Columns.Count)
                return pk;

            return folder.Columns[pk.Id].PropertyKey;
        }

        /// <summary>
        /// A null ID list is a request for a root property. The lookup order for items is the
        /// property-store snapshot under the cookie, then the item, then the parent folder's value
        /// for the relative list when the item does not resolve. A PropVariant passes through
        /// as-is, and other values are converted first when possible. A missing value returns Empty
        /// with HResult 0.
        /// </summary>
        private void IpcServer_ItemGetPropertyValue(object sender, IpcServerItemGetPropertyValueEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            if (e.IdList == null)
            {
                object rootValue;
                if (TryGetRootPropertyValue(e.Property, out rootValue))
                {
                    object converted;
                    if (TryConvertForPropVariantWrapping(rootValue, out converted))
                    {
                        e.Value = new PropVariant(converted);
                    }
                    else
                    {
                        e.Value = new PropVariant(rootValue);
                    }
                }
                else
                {
                    e.Value = PropVariant.Empty;
                }
                e.HResult = 0;
                return;
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                PropertyKey pk = GetRealPropertyKey(item.Parent, e.Property);
                if (e.Cookie != 0L)
                {
                    var propertyStore = IpcCookie.GetPropertyStore(e.Cookie, e.ClientProcessId, true);
                    if (propertyStore != null)
                    {
                        object storeValue;
                        if (propertyStore.TryGetValue(pk, out storeValue))
                        {
                            e.Value = new PropVariant(storeValue);
                            e.HResult = 0;
                            return;
                        }
                    }
                }

                object value;
                if (item.TryGetPropertyValue(pk, out value))
                {
                    var pv = value as PropVariant;
                    if (pv != null)
                    {
                        e.Value = pv;
                    }
                    else
                    {
                        object converted;
                        if (TryConvertForPropVariantWrapping(value, out converted))
                        {
                            e.Value = new PropVariant(converted);
                        }
                        else
                        {
                            e.Value = new PropVariant(value);
                        }
                    }
                }
                else
                {
                    e.Value = PropVariant.Empty;
                }
                e.HResult = 0;
            }
            else
            {
                var parent = e.IdList.Parent;
                if (parent != null)
                {
                    ShellFolder parentFolder = GetFolder(parent);
                    if (parentFolder != null)
                    {
                        ShellItemIdList relativeIdl = e.IdList.RelativeFromParent;
                        if (relativeIdl != null)
                        {
                            PropertyKey pk = GetRealPropertyKey(parentFolder, e.Property);
                            object value;
                            if (parentFolder.TryGetPropertyValue(relativeIdl, pk, out value))
                            {
                                var pv = value as PropVariant;
                                if (pv != null)
                                {
                                    e.Value = pv;
                                }
                                else
                                {
                                    object converted;
                                    if (TryConvertForPropVariantWrapping(value, out converted))
                                    {
                                        e.Value = new PropVariant(converted);
                                    }
                                    else
                                    {
                                        e.Value = new PropVariant(value);
                                    }
                                }
                                e.HResult = 0;
                                return;
                            }
                        }
                    }
                }
                LogNotFound(e.IdList, true, " for getting Property  '[" + e.Property.ToString() + "]", 0);
            }
        }

        /// <summary>
        /// Empty by default. Overrides receive the ID list, HResult and any extra text for every
        /// lookup that failed.
        /// </summary>
        protected virtual void LogNotFound(NotFoundParameters notFound, [CallerMemberName] string methodName = null)
        {
        }

        private void LogNotFound(ShellItemIdList idl, bool getPath = false, string extra = null, int hr = 0, [CallerMemberName] string methodName = null)
        {
            var notFound = new NotFoundParameters();
            notFound.IdList = idl;
            notFound.HResult = hr;
            notFound.Extra = extra;
            LogNotFound(notFound, methodName);
        }

        /// <summary>
        /// Takes a property-store snapshot for a client. The item's store is cloned, the clone is
        /// passed to FreezePropertyStore, and it is stored under the cookie and client process.
        /// Later property reads and property enumeration with that cookie consult the snapshot
        /// first. A zero cookie, null list or unresolved item gives no reply.
        /// </summary>
        private void OnPropertyStoreInit(IpcServerCommandEventArgs e)
        {
            if (e.Cookie == 0L)
                return;

            if (e.IdList == null)
                return;
            ShellItem item = GetItem(e.IdList);
            if (item == null)
                return;

            var cloned = item.PropertyStore.Clone();
            item.FreezePropertyStore(cloned);
            IpcCookie.AssociatePropertyStore(e.Cookie, e.ClientProcessId, cloned);
            e.HResult = 0;
        }

        /// <summary>
        /// Enumerates property keys by index, from the cookie's snapshot first and from the item
        /// otherwise. An index past the end leaves HResult unchanged.
        /// </summary>
        private void IpcServer_ItemGetProperty(Object sender, IpcServerItemGetPropertyEventArgs e)
        {
            if (NativeProxy.IsImpersonatingClient)
            {
                e.Impersonate(false);
            }

            ShellItem item = GetItem(e.IdList);
            if (item != null)
            {
                if (e.Cookie != 0L)
                {
                    var propertyStore = IpcCookie.GetPropertyStore(e.Cookie, e.ClientProcessId, true);
                    if (propertyStore != null)
                    {
                        PropertyKey pk;
                        if (propertyStore.TryGetAt(e.Index, out pk))
                        {
                            e.Property = pk;
                            e.HResult = 0;
                            return;
                        }
                    }
                }
                PropertyKey property;
                if(item.TryGetPropertyAt(e.Index, out property))
                {
                    e.Property = property;
                    e.HResult = 0;
                }
            }
            else
            {
                LogNotFound(e.IdList, false, null, 0);
            }
        }
        
        /// <summary>
        /// Runs once, guarded by IsDisposed. It calls Stop with WaitForCallsToComplete whether it
        /// comes from Dispose or from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                Stop();
            }
        }

        ~ShellFolderServer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases the unmanaged and managed resources used by instances of the <see cref="ShellFolderServer"/> class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Methods

        #region Classes

        /// <summary>
        /// Groups the main, top and bottom context menus of one menu session under a single
        /// IpcCookie created at construction. Dispose removes that cookie.
        /// </summary>
        internal sealed class CompositeMenu : IDisposable
        {
            internal readonly IpcCookie _ipcCookie;
            public ShellMenu Menu;
            public ShellMenu Bottom;
            public ShellMenu Top;
            public CompositeMenu()
            {
                _ipcCookie = IpcCookie.Create(this);
            }
            public void Dispose()
            {
                IpcCookie.Remove(_ipcCookie);
            }
        }

        protected sealed class NotFoundParameters
        {
            public ShellItemIdList IdList { get; internal set; }

            public int HResult { get; internal set; }

            public string Extra { get; internal set; }
        }
        #endregion Classes

        /// <summary>
        /// Values match the Win32 GCS_ flags for command-string requests; GCS_INVALID is a local
        /// marker for a missing "Type" key.
        /// </summary>
        private enum GCS : int
        {
            GCS_INVALID = -1,
            GCS_VERBA = 0,
            GCS_HELPTEXTA = 1,
            GCS_VALIDATEA = 2,
            GCS_VERBW = 4,
            GCS_HELPTEXTW = 5,
            GCS_VALIDATEW = 6,
            GCS_VERBICONW = 20,
        }

        private enum INNER_MENU_TYPE : int
        {
            INNER_MENU_TYPE_NONE = 0,
            INNER_MENU_TYPE_NEW = 1,
            INNER_MENU_TYPE_SENDTO = 2
        }
        
    }
}

using System;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;

namespace callback.ShellBoost.Core.Ipc
{
    /// <summary>
    /// Stand-in for the server end of the channel between the native shell proxy (loaded by
    /// Windows Explorer) and this process. It keeps the settings the proxy is installed with and
    /// raises the shell's requests as events; the channel itself and the native helpers (the IPC
    /// dictionary, data objects, bind data) exist only with the Windows proxy, so here
    /// <see cref="Start"/> throws <see cref="PlatformNotSupportedException"/> and the native helpers
    /// answer E_NOTIMPL.
    /// </summary>
    public class IpcServer
    {
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        private static IpcServer _default;

        internal IpcServer(NativeProxy proxy)
        {
            Proxy = proxy;
            DisplayName = proxy?.DisplayName;
            FolderId = proxy?.FolderId ?? Guid.Empty;
            ProxyId = FolderId;
            BuildConfiguration = proxy?.BuildConfiguration;
        }

        /// <summary>The server of the first loaded proxy; a server of no proxy when none is loaded.</summary>
        public static IpcServer Default
        {
            get
            {
                var proxy = NativeProxy.All.Count > 0 ? NativeProxy.All[0] : null;
                if (proxy != null)
                    return proxy.IpcServer;

                return _default ?? (_default = new IpcServer(null));
            }
        }

        public NativeProxy Proxy { get; }
        public ILogger Logger { get; set; }
        public bool ImpersonateClient { get; set; }
        internal bool IsImpersonating { get; private set; }
        public bool IsStarted { get; private set; }

        public string DisplayName { get; private set; }
        public string Location { get; private set; }
        public string RefreshButtonText { get; private set; }
        public string IpcErrorText { get; private set; }
        public string BuildConfiguration { get; }
        public SFGAO Attributes { get; private set; }
        public Guid ProxyId { get; }
        public Guid FolderId { get; }
        public Guid LocationFolderId { get; private set; }
        public Guid InterfaceId { get; } = new Guid("8f1b0a3e-4c52-4d0e-9b7c-1f0c6d2e9a01");
        public Guid TraceId { get; } = new Guid("8f1b0a3e-4c52-4d0e-9b7c-1f0c6d2e9a02");
        public Guid GenericHandlerId { get; } = new Guid("8f1b0a3e-4c52-4d0e-9b7c-1f0c6d2e9a03");
        public Guid LibId { get; } = new Guid("8f1b0a3e-4c52-4d0e-9b7c-1f0c6d2e9a04");

        private bool _installed;
        private string _rtk;

        internal event EventHandler<IpcServerFolderGetPaneStateEventArgs> FolderGetPaneState;
        internal event EventHandler<IpcServerFolderGetColumnEventArgs> FolderGetColumn;
        internal event EventHandler<IpcServerFolderGetDefaultColumnStateEventArgs> FolderGetDefaultColumnState;
        internal event EventHandler<IpcServerFolderParseDisplayNameEventArgs> FolderParseDisplayName;
        internal event EventHandler<IpcServerCommandEventArgs> Command;
        internal event EventHandler<IpcServerDictionaryCommandEventArgs> DictionaryCommand;
        internal event EventHandler<IpcServerFolderEnumInitEventArgs> FolderEnumInit;
        internal event EventHandler<IpcServerFolderEnumNextEventArgs> FolderEnumNext;
        internal event EventHandler<IpcServerItemGetDisplayNameEventArgs> ItemGetDisplayName;
        internal event EventHandler<IpcServerItemGetAttributesEventArgs> ItemGetAttributes;
        internal event EventHandler<IpcServerItemGetPropertyEventArgs> ItemGetProperty;
        internal event EventHandler<IpcServerItemGetPropertyValueEventArgs> ItemGetPropertyValue;
        internal event EventHandler<IpcServerItemSetPropertyValueEventArgs> ItemSetPropertyValue;
        internal event EventHandler<IpcServerItemIsPropertyWritableEventArgs> ItemIsPropertyWritable;
        internal event EventHandler<IpcServerItemCompareEventArgs> ItemCompare;
        internal event EventHandler<IpcServerItemStreamInitEventArgs> ItemStreamInit;
        internal event EventHandler<IpcServerItemStreamStatEventArgs> ItemStreamStat;
        internal event EventHandler<IpcServerItemStreamReadEventArgs> ItemStreamRead;
        internal event EventHandler<IpcServerItemStreamSeekEventArgs> ItemStreamSeek;
        internal event EventHandler<IpcServerIconGetLocationEventArgs> IconGetLocation;
        internal event EventHandler<IpcServerImageGetLocationEventArgs> ImageGetLocation;

        /// <summary>Keeps the settings the proxy is installed with.</summary>
        public void Install(string rtk, bool perUserInstallation, string displayName, string namespaceLocation, string refreshButtonText,
            string ipcErrorText, string iconLocation, string ipcFormat, string serverStartCommandLine, string serverStartOperation,
            string serverStartArguments, string serverStartWorkingDirectory, uint serverStartShowOption, uint serverStartTimeToWait,
            uint enumerationBatchSize, ulong attributes)
        {
            _rtk = rtk;
            DisplayName = displayName ?? DisplayName;
            Location = namespaceLocation;
            if (Guid.TryParse(namespaceLocation, out var locationFolderId))
            {
                LocationFolderId = locationFolderId;
            }

            RefreshButtonText = refreshButtonText;
            IpcErrorText = ipcErrorText;
            Attributes = (SFGAO)(uint)attributes;
            _installed = true;
            Trace(TraceLevel.Info, "Installed '" + DisplayName + "' (per user: " + perUserInstallation + ").");
        }

        public void Uninstall(bool perUserInstallation, string customGuid)
        {
            _installed = false;
            Trace(TraceLevel.Info, "Uninstalled '" + DisplayName + "' (per user: " + perUserInstallation + ").");
        }

        public void InitializeProxy(string rtk, string product)
        {
            _rtk = rtk;
        }

        public bool ServerInstalled() => _installed;

        public void Start(string ipcFormat, bool throwOnDuplicateEndPoint)
        {
            throw new PlatformNotSupportedException("The shell namespace server needs the native shell proxy of Windows Explorer.");
        }

        public void Stop(SERVER_STOP_FLAGS flags, int timeout)
        {
            IsStarted = false;
        }

        public void Trace(TraceLevel level, string value) => Logger?.Log(level, value, nameof(IpcServer));

        /// <summary>A value the proxy passes at start; the default when the proxy gave none.</summary>
        public T IpcGetRuntimeValue<T>(IPC_ID id, T defaultValue) => defaultValue;

        /// <summary>Asks Explorer to refresh the views of a folder (all views when null).</summary>
        public void RefreshShellViews(byte[] idList, RefreshViewsOptions options)
        {
            if (idList == null)
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEDIR, SHCNF.SHCNF_FLUSH);
            }
            else
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEDIR, SHCNF.SHCNF_FLUSH, new ShellItemIdList(idList));
            }
        }

        public void ResetShellThumbnail(bool waitForCompletion, byte[] idList)
        {
            if (idList != null)
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEIMAGE, waitForCompletion ? SHCNF.SHCNF_FLUSH : SHCNF.SHCNF_FLUSHNOWAIT, new ShellItemIdList(idList));
            }
        }

        public int ProcessIdToSessionId(int processId)
        {
            try
            {
                return Process.GetProcessById(processId).SessionId;
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        internal void HookNativeProcs()
        {
        }

        internal int _dictionaryCreate(out IpcDictionary.IShellBoostDictionary dictionary)
        {
            dictionary = null;
            return E_NOTIMPL;
        }

        internal int _dictionarySerializeValue(IStream stream, object value) => E_NOTIMPL;

        internal int _dictionaryDeserializeValue(IStream stream, out object value)
        {
            value = null;
            return E_NOTIMPL;
        }

        internal int _dictionaryDeserialize(IStream stream, out IpcDictionary.IShellBoostDictionary dictionary)
        {
            dictionary = null;
            return E_NOTIMPL;
        }

        public object CreateIDataObject() => throw new PlatformNotSupportedException("Data objects are made by the native shell proxy.");

        internal IFileSystemBindData2 CreateFileSystemBindData2() => throw new PlatformNotSupportedException("Bind data is made by the native shell proxy.");

        public enum DFM_MESSAGE
        {
            DFM_MERGECONTEXTMENU = 1,
            DFM_MERGECONTEXTMENU_TOP = 2,
            DFM_MERGECONTEXTMENU_BOTTOM = 3,
        }

        public enum FILE_DIALOG_EVENT_TYPE
        {
            FDET_Min = 0,
            FDET_FileOK = 1,
            FDET_BtnOK = 2,
            FDET_OnClosed = 3,
            FDET_OnShareViolation = 4,
            FDET_OnOverwrite = 5,
        }

        public enum GET_FOLDER_SETTINGS_EVENT_TYPE
        {
            GFSET_Min = 0,
            GFSET_GetViewMode = 1,
        }

        public enum MANAGE_COLUMNS_EVENT_TYPE
        {
            MCET_Min = 0,
            MCET_ColumnsChanged = 1,
        }

        public enum PROXY_DICTIONARY_COMMAND_ID
        {
            IDCI_Min = 0,
            IDCI_DragEnter = 1,
            IDCI_DragOver = 2,
            IDCI_DragLeave = 3,
            IDCI_Drop = 4,
            IDCI_DFM_DIDDRAGDROP = 5,
        }

        public enum IPC_ID
        {
            IPCID_ServerStartCommandLine = 1,
            IPCID_ServerStartOperation = 2,
            IPCID_ServerStartDirectory = 3,
            IPCID_ServerStartParameters = 4,
            IPCID_ServerStartShowCommand = 5,
            IPCID_ServerStartWait = 6,
        }

        [Flags]
        public enum SERVER_STOP_FLAGS
        {
            SERVER_STOP_NONE = 0,
            SERVER_STOP_STOP_LISTENING = 1,
        }
    }
}

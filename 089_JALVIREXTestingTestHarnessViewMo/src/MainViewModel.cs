/*
 * Runs the window model of a file-operation test harness. The constructor reads the service start
 * mode from the application settings and creates either a direct core API or a WCF service API.
 * That API is initialized on a background task, and then, on the UI dispatcher, provider
 * properties and the list of file operations are loaded. Picking an operation asks the plugins
 * factory for a plugin, and SetOperationFile runs that plugin on the current file, publishing its
 * errors, result rows and timings through change notifications. Plugins and outside callers talk
 * back through the host methods at the end of the class. These share FileName,
 * SelectedFileOperation, Plugin, the progress flags and the stored completion callback.
 */
namespace JALVIREX.Testing.TestHarness.ViewModels
{
    using Autodesk.PresentationCore.ComponentModel;
    using JALVIREX.Client.SDK;
    using JALVIREX.Client.SDK.Common;
    using JALVIREX.Client.SDK.WindowsService;
    using JALVIREX.Common.Utils;
    using JALVIREX.Core.Contracts;
    using JALVIREX.Logger;
    using JALVIREX.Logger.Logging;
    using JALVIREX.PresentationFramework;
    using JALVIREX.PresentationFramework.Services;
    using JALVIREX.PresentationFramework.Common;
    using JALVIREX.Service.Contracts;
    using JALVIREX.Service.Contracts.Interfaces;
    using JALVIREX.Service.Initializer;
    using JALVIREX.Testing.Common;
    using JALVIREX.Testing.FrameworkCache.ViewModels;
    using JALVIREX.Testing.TestHarness.Models;
    using JALVIREX.Testing.TestHarness.Views;
    using JALVIREX.Testing.TestPlugins.Core;
    using OperationStatus = JALVIREX.Testing.TestPlugins.Core.OperationStatus;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Acts as the data context of the main view and as the host object handed to every plugin the
    /// factory creates, so plugins read properties and report progress back through this instance.
    /// </summary>
    internal class MainViewModel : ViewModelBase, IPluginHost, IOperListener
    {
        #region Private Members

        /// <summary>
        /// Result rows shown in the properties dialog. ClearData empties this collection.
        /// SetOperationFileAsync and UpdateProviderResultProperties append to it, and the same
        /// instance is passed to the dialog, so changes show there live.
        /// </summary>
        private ObservableCollection<ProviderPropertyResult> m_ProviderResultProperties;
        private readonly IDataManagementLogger _logger = new DataManagementLogger();
        /// <summary>
        /// Stays null until LoadProviderProperties runs after initialization.
        /// CanResetFileOperationProperties and GetProviderProperties both depend on it being set.
        /// </summary>
        private ObservableCollection<ProviderPropertyModel> m_ProviderProperties;
        /// <summary>
        /// Filled by Enum.TryParse from the JALVIREXServiceStartMode setting. It chooses the
        /// initialization path, the tooltip and the image, and whether Dispose stops a service.
        /// </summary>
        private JALVIREXServiceStartMode m_JALVIREXServiceStartMode;
        private string m_WarningsString = null;
        private string m_FileOpsFailedExString;
        private string m_FileName;
        /// <summary>
        /// Only assigned by the three service-based initializers, after a successful
        /// InitializeAsync. In Direct mode, or when initialization reported AlreadyInitialized, it
        /// stays null and the tooltip shows the placeholder text.
        /// </summary>
        private Uri m_JALVIREXServiceUri;
        /// <summary>
        /// Created only in WindowsService mode. When it is null, IsJalvirexWindowsServiceRunning
        /// reports false.
        /// </summary>
        private WindowsServiceMonitor m_JalvirexWinServiceMonitor;
        private bool m_ShowProgressStatus;
        private string m_ShowProgressText;
        private IFileOperationProviderTestPlugin m_Plugin;
        private List<string> m_FileOperations;
        private string m_SelectedFileOperation;
        /// <summary>
        /// A null timing means "no value", which is the state after ClearData or when an operation
        /// starts.
        /// </summary>
        private TimeSpan? m_LastOperationElapsedTime;
        private TimeSpan? m_LastServiceOperationElapsedTime;
        private TimeSpan? m_LastMngOperationElapsedTime;

        private bool m_ProcessStatsAvailable;
        private int m_CPUUsage;
        private int m_MemoryUsage;
        private bool m_AllowCancellation;
        private bool m_IsInitialized;

        private FrameworkCache.Models.CacheControlData m_CacheControlData;
        /// <summary>
        /// Read with bool.TryParse, so a missing setting leaves it false. It is passed to
        /// FileOperationTypes.GetAll to choose which operations are offered.
        /// </summary>
        private bool m_ComposedReference;

        /// <summary>
        /// Assigned only by the callback overload of SetOperationFileAsync. Once set, it is invoked
        /// after every later SetOperationFile call, including ones started from the UI.
        /// </summary>
        private Action<OperCallbackEventArgs> m_Callback;

        #endregion Private Members

        #region Public Properties

        public ICommand GetReferencesCommand { get; set; }

        public ICommand ShowFileOperationProperties { get; set; }

        public ICommand RefreshFileOperation { get; set; }

        public ICommand UnloadFileOperation { get; set; }

        public ICommand ResetFileOperationProperties { get; set; }

        public ICommand ShowFileLoadError { get; set; }

        public ICommand ShowWarnings { get; set; }

        public ICommand LaunchMessageViewer { get; set; }

        public ICommand LaunchDMProcessViewer { get; set; }

        public ICommand LaunchSettingsConsole { get; set; }

        public ICommand CopyFileNameToClipboard { get; set; }

        public ICommand CopyExceptionClipboard { get; set; }

        public ICommand CancelOperationCommand { get; set; }

        public ICommand FrameworkCacheExplorer { get; set; }

        public ICommand StartJalvirexServiceCommand { get; set; }

        public ICommand StopJalvirexServiceCommand { get; set; }

        public ICommand CacheOnOffCommand { get; set; }

        /// <summary>
        /// Maps a null backing field to an empty string, so callers can compare with string.Empty
        /// or use Length without null checks.
        /// </summary>
        public string FileName
        {
            get
            {
                if (m_FileName != null)
                {
                    return m_FileName;
                }

                return string.Empty;
            }
            // After the value changes, raises notifications for every property derived from the
            // file name, so bound controls and command states re-read it.
            internal set
            {
                this.ChangeProperty("FileName", ref m_FileName, ref value);
                FirePropertyChanged("IsFileNameSet");
                FirePropertyChanged("CanSelectedRefsBeWritten");
                FirePropertyChanged("CanAllRefsBeWritten");
                FirePropertyChanged("CanRefBeEdited");
                FirePropertyChanged("FileHasProvider");
                FirePropertyChanged("GetReferencesEnabledState");
            }
        }

        /// <summary>
        /// Null maps to empty here, so FileOpsFailed can test Length safely; setting this property
        /// also refreshes FileOpsFailed.
        /// </summary>
        public string FileOpsFailedExString
        {
            get
            {
                if (m_FileOpsFailedExString != null)
                {
                    return m_FileOpsFailedExString;
                }

                return string.Empty;
            }
            internal set
            {
                this.ChangeProperty("FileOpsFailedExString", ref m_FileOpsFailedExString, ref value);
                FirePropertyChanged("FileOpsFailed");
            }
        }

        /// <summary>
        /// Filled only by the initialization callback when warnings exist; HasWarning derives from
        /// its length.
        /// </summary>
        public string WarningsString
        {
            get
            {
                if (m_WarningsString != null)
                {
                    return m_WarningsString;
                }

                return string.Empty;
            }
            internal set
            {
                this.ChangeProperty("WarningsString", ref m_WarningsString, ref value);
                FirePropertyChanged("HasWarning");
            }
        }

        /// <summary>
        /// False for both null and empty because of the getter mapping. A whitespace-only name
        /// still counts as set here, whereas GetReferencesEnabledState rejects it.
        /// </summary>
        public bool IsFileNameSet => FileName != string.Empty;

        /// <summary>
        /// True in SelfHosted, WindowsService and CustomHosted modes, since those assign a
        /// JalvirexWcfServiceApi. It is false in Direct mode and before any API exists.
        /// </summary>
        public bool IsUsingJalvirexService => JalvirexApi is JalvirexWcfServiceApi;

        /// <summary>
        /// Only WindowsService mode asks the monitor. The self-hosted and custom-hosted modes
        /// report running unconditionally, and Direct or any other value reports false.
        /// </summary>
        public bool IsJalvirexServiceRunning
        {
            get
            {
                if (m_JALVIREXServiceStartMode == JALVIREXServiceStartMode.WindowsService)
                {
                    return IsJalvirexWindowsServiceRunning;
                }

                return m_JALVIREXServiceStartMode == JALVIREXServiceStartMode.SelfHosted
                    || m_JALVIREXServiceStartMode == JALVIREXServiceStartMode.CustomHosted;
            }
        }

        /// <summary>
        /// The null-conditional chain gives false when no monitor was created, for example in
        /// non-Windows-service modes or after monitor creation failed.
        /// </summary>
        private bool IsJalvirexWindowsServiceRunning => m_JalvirexWinServiceMonitor?.IsRunning() ?? false;

        public string JalvirexConnectionTooltip
        {
            get
            {
                return GetJalvirexConnectionTooltip();
            }
        }

        /// <summary>
        /// Picks a text per start mode. The default branch covers any enum value outside the four
        /// handled names, which Enum.TryParse can produce from a numeric setting.
        /// </summary>
        private string GetJalvirexConnectionTooltip()
        {
            // Local helper that falls back to a placeholder when no endpoint URI was captured
            // during initialization.
            string GetJALVIREXServiceAbsoluteUriString()
            {
                if (m_JALVIREXServiceUri != null)
                {
                    return m_JALVIREXServiceUri.AbsoluteUri;
                }

                return "<Service URL not available>";
            }

            string GetWindowsServiceString()
            {
                if (IsJalvirexWindowsServiceRunning)
                    return string.Format("Connected to JALVIREX Windows Service.\nURL: {0}", GetJALVIREXServiceAbsoluteUriString());

                return string.Format("JALVIREX Windows Service is stopped.\nURL: {0}", GetJALVIREXServiceAbsoluteUriString());
            }

            switch (m_JALVIREXServiceStartMode)
            {
                case JALVIREXServiceStartMode.Direct:
                    return "Connected directly to JALVIREX";

                case JALVIREXServiceStartMode.SelfHosted:
                    return string.Format("Connected to self hosted JALVIREX Service.\nURL: {0}", GetJALVIREXServiceAbsoluteUriString());

                case JALVIREXServiceStartMode.WindowsService:
                    return GetWindowsServiceString();

                case JALVIREXServiceStartMode.CustomHosted:
                    return string.Format("Connected to the custom hosted JALVIREX Service.\nURL: {0}", GetJALVIREXServiceAbsoluteUriString());

                default:
                    return "Error!!! Information not available";
            }
        }

        /// <summary>
        /// Pack URIs into the presentation framework assembly, one per start mode, with a warning
        /// image for unhandled values.
        /// </summary>
        public string JalvirexConnectionImage
        {
            get
            {
                switch (m_JALVIREXServiceStartMode)
                {
                    case JALVIREXServiceStartMode.Direct:
                        return "/JALVIREX.PresentationFramework;component/Images/DirectCall.png";

                    case JALVIREXServiceStartMode.SelfHosted:
                        return "/JALVIREX.PresentationFramework;component/Images/Wheels.png";

                    case JALVIREXServiceStartMode.WindowsService:
                        return "/JALVIREX.PresentationFramework;component/Images/WindowService.png";

                    case JALVIREXServiceStartMode.CustomHosted:
                        return "/JALVIREX.PresentationFramework;component/Images/CustomHost.png";

                    default:
                        return "/JALVIREX.PresentationFramework;component/Images/Warning32.png";
                }
            }
        }

        /// <summary>
        /// Set to false before initialization and to true on the dispatcher after properties and
        /// operations are loaded. The setter raises the change every time, with no equality check.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return m_IsInitialized;
            }
            set
            {
                m_IsInitialized = value;
                FirePropertyChanged("IsInitialized");
            }
        }

        public IJalvirexApi JalvirexApi { get; private set; }

        public bool IsInitializationFailed { get; private set; }

        /// <summary>
        /// Locks the view while progress is shown or until initialization has finished.
        /// </summary>
        public bool IsViewReadOnly
        {
            get
            {
                return ShowProgressStatus || !IsInitialized;
            }
        }

        public bool ShowProgressStatus
        {
            get
            {
                return m_ShowProgressStatus;
            }
            set
            {
                m_ShowProgressStatus = value;
                FirePropertyChanged("ShowProgressStatus");
                FirePropertyChanged("IsViewReadOnly");
            }
        }

        public string ShowProgressText
        {
            get
            {
                return m_ShowProgressText;
            }
            set
            {
                m_ShowProgressText = value;
                FirePropertyChanged("ShowProgressText");
            }
        }

        public string HowToSelectFilesText
        {
            get
            {
                return "Drag and Drop, Double Click or Browse to Select File(s)";
            }
        }

        /// <summary>
        /// Derived from the error text, e.g. an error string of 12 characters gives true and an
        /// empty one gives false.
        /// </summary>
        public bool FileOpsFailed
        {
            get
            {
                return FileOpsFailedExString.Length > 0;
            }
        }

        public bool HasWarning
        {
            get
            {
                return WarningsString.Length > 0;
            }
        }

        public IFileOperationProviderTestPlugin Plugin
        {
            get
            {
                return m_Plugin;
            }
            set
            {
                m_Plugin = value;
                FirePropertyChanged("Plugin");
            }
        }

        public List<string> FileOperations
        {
            get
            {
                return m_FileOperations;
            }
            set
            {
                m_FileOperations = value;
                FirePropertyChanged("FileOperations");
            }
        }

        /// <summary>
        /// The setter has no equality check, so assigning the same name again still raises the
        /// change and reruns the cache setup.
        /// </summary>
        public string SelectedFileOperation
        {
            get
            {
                return m_SelectedFileOperation;
            }
            // Raising the change is what the constructor's PropertyChanged handler reacts to by
            // refreshing the plugin. The cache setup that follows needs JalvirexApi to exist.
            set
            {
                m_SelectedFileOperation = value;
                FirePropertyChanged("SelectedFileOperation");
                OnSelectedFileOperation();
            }
        }

        /// <summary>
        /// Provider execution time of the last operation; the setter also raises
        /// LastOperationElapsedTimeExists.
        /// </summary>
        public TimeSpan? LastOperationElapsedTime
        {
            get
            {
                return m_LastOperationElapsedTime;
            }
            internal set
            {
                this.ChangeProperty("LastOperationElapsedTime", ref m_LastOperationElapsedTime, ref value);
                FirePropertyChanged("LastOperationElapsedTimeExists");
            }
        }

        /// <summary>
        /// Service execution time of the last operation; the setter also raises
        /// LastServiceOperationElapsedTimeExists.
        /// </summary>
        public TimeSpan? LastServiceOperationElapsedTime
        {
            get
            {
                return m_LastServiceOperationElapsedTime;
            }
            internal set
            {
                this.ChangeProperty("LastServiceOperationElapsedTime", ref m_LastServiceOperationElapsedTime, ref value);
                FirePropertyChanged("LastServiceOperationElapsedTimeExists");
            }
        }

        /// <summary>
        /// Manager execution time of the last operation. Unlike the other two timings, its setter
        /// raises no companion Exists notification.
        /// </summary>
        public TimeSpan? LastMgrOperationElapsedTime
        {
            get
            {
                return m_LastMngOperationElapsedTime;
            }
            internal set
            {
                this.ChangeProperty("LastMgrOperationElapsedTime", ref m_LastMngOperationElapsedTime, ref value);
            }
        }

        /// <summary>
        /// Only SetProcessStatsAvailable sets it, always to true, and nothing here resets it.
        /// </summary>
        public bool ProcessStatsAvailable
        {
            get
            {
                return m_ProcessStatsAvailable;
            }
            private set
            {
                ChangeProperty("ProcessStatsAvailable", ref m_ProcessStatsAvailable, ref value);
            }
        }

        public int CPUUsage
        {
            get
            {
                return m_CPUUsage;
            }
            internal set
            {
                ChangeProperty("CPUUsage", ref m_CPUUsage, ref value);
            }
        }

        public int MemoryUsage
        {
            get
            {
                return m_MemoryUsage;
            }
            internal set
            {
                ChangeProperty("MemoryUsage", ref m_MemoryUsage, ref value);
            }
        }

        public bool AllowCancellation
        {
            get
            {
                return m_AllowCancellation;
            }
            private set
            {
                ChangeProperty("AllowCancellation", ref m_AllowCancellation, ref value);
            }
        }

        /// <summary>
        /// True only when the "File References" operation is selected and the file name is not
        /// blank. This gates GetReferencesCommand.
        /// </summary>
        public bool GetReferencesEnabledState
        {
            get
            {
                return "File References".Equals(SelectedFileOperation) && !string.IsNullOrWhiteSpace(FileName);
            }
        }

        /// <summary>
        /// Depth of the reference query: false means first level only, true means all levels. It is
        /// read through GetReferencesTag to pick the plugin variant.
        /// </summary>
        private bool m_getReferencesDeep = false;

        private bool GetReferencesDeep
        {
            get
            {
                return m_getReferencesDeep;
            }
            // Notifies the tooltip, image and checked state only on an actual change, so setting
            // the same depth is a no-op.
            set
            {
                if (m_getReferencesDeep != value)
                {
                    m_getReferencesDeep = value;
                    FirePropertyChanged("GetReferencesTooltip");
                    FirePropertyChanged("GetReferencesImageSource");
                    FirePropertyChanged("GetReferencesChecked");
                }
            }
        }

        public string GetReferencesTooltip
        {
            get
            {
                if (GetReferencesDeep)
                    return "GetReferences - All Levels, click to get first level references only";

                return "GetReferences - First level, click to get all level references";
            }
        }

        public string GetReferencesImageSource
        {
            get
            {
                if (GetReferencesDeep)
                    return "/JALVIREX.PresentationFramework;component/Images/Hierarchy_AllLevels.png";

                return "/JALVIREX.PresentationFramework;component/Images/Hierarchy.png";
            }
        }

        public bool GetReferencesChecked
        {
            get
            {
                return GetReferencesDeep;
            }
        }

        /// <summary>
        /// Passed to the plugins factory as the variant key. NotifyOperationChanged matches these
        /// exact strings to set the depth.
        /// </summary>
        private string GetReferencesTag
        {
            get
            {
                if (GetReferencesDeep)
                    return "All Levels";

                return "First Level";
            }
        }

        public FrameworkCache.Models.CacheControlData CacheControlData
        {
            get
            {
                return m_CacheControlData;
            }
            set
            {
                m_CacheControlData = value;
                FirePropertyChanged("CacheControlData");
            }
        }

        /// <summary>
        /// Exposes the composed-reference setting, which LoadFileOperations uses to build the
        /// operation list.
        /// </summary>
        public bool IsComposedEnable => m_ComposedReference;

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MainViewModel()
        {
            // Subscribed before initialization so that selecting the first operation in
            // LoadFileOperations triggers RefreshPluginView.
            PropertyChanged += OnPropertyChanged;

            GetReferencesCommand = new RelayCommand(OnGetReferences, CanGetReferences);
            ShowFileOperationProperties = new RelayCommand(OnShowFileOperationProperties, CanShowFileOperationProperties);
            RefreshFileOperation = new RelayCommand(OnRefreshFileOperation, CanRefreshFileOperation);
            UnloadFileOperation = new RelayCommand(OnUnloadFileOperation, CanUnloadFileOperation);
            ResetFileOperationProperties = new RelayCommand(OnResetFileOperationProperties, CanResetFileOperationProperties);
            ShowFileLoadError = new RelayCommand(OnShowFileLoadError);
            LaunchMessageViewer = new RelayCommand(OnLaunchMessageViewer, CanLaunchMessageViewer);
            LaunchDMProcessViewer = new RelayCommand(OnLaunchDMProcessViewer);
            LaunchSettingsConsole = new RelayCommand(OnLaunchSettingsConsole);
            CopyFileNameToClipboard = new RelayCommand(OnCopyFileNameToClipboard, CanCopyFileNameToClipboard);
            CopyExceptionClipboard = new RelayCommand(OnCopyExceptionClipboard);
            CancelOperationCommand = new RelayCommand(OnCancelOperationCommand);
            FrameworkCacheExplorer = new RelayCommand(OnFrameworkCacheExplorer);
            CacheOnOffCommand = new RelayCommand(OnCacheOnOffCommand);
            ShowWarnings = new RelayCommand(OnShowWarnings);

            // Both objects must exist before initialization, since the dispatcher step selects an
            // operation, which writes into CacheControlData.
            m_ProviderResultProperties = new ObservableCollection<ProviderPropertyResult>();
            CacheControlData = new FrameworkCache.Models.CacheControlData();

            // Runs last, after the commands and collections are ready. If the start-mode setting
            // is missing, it returns early and the view stays uninitialized.
            InitializeFileOperationSystem();
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Requires JalvirexApi to be assigned. The cache is offered only for the File References
        /// operation, and its enabled flag is read from the framework API each time.
        /// </summary>
        private void SetupCacheOperations()
        {
            CacheControlData.IsCacheAvailable = "File References".Equals(SelectedFileOperation);
            CacheControlData.SetCacheEnable(JalvirexApi.FrameworkApi.IsCacheEnabled());
        }

        private void OnSelectedFileOperation()
        {
            SetupCacheOperations();

            // Raised again because the same CacheControlData instance was mutated, and bindings
            // would otherwise not re-read it.
            FirePropertyChanged("CacheControlData");
        }

        /// <summary>
        /// Reacts only to SelectedFileOperation changes; all other property names pass through
        /// untouched.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ("SelectedFileOperation".Equals(e.PropertyName))
            {
                RefreshPluginView();
            }
        }

        /// <summary>
        /// Gets the plugin for the current operation and depth tag. It re-runs the file only when
        /// the plugin's file or transport mode differs from the harness state.
        /// </summary>
        private void RefreshPluginView()
        {
            try
            {
                // Clearing first makes bindings see null before the new instance, even when the
                // factory hands back the same plugin.
                Plugin = null;
                Plugin = TestPlugins.PluginsFactory.Instance.GetOrCreatePlugin(SelectedFileOperation, GetReferencesTag, this, JalvirexApi);

                // Example: with a file loaded, switching from File Properties to File References
                // yields a plugin whose CurrentSetFileName differs. The file is then set on that
                // plugin, so each plugin keeps its own results until the file changes.
                if (FileName != Plugin.CurrentSetFileName)
                {
                    Plugin.UseWcfService = IsUsingJalvirexService;

                    // With no file loaded, the plugin is only unloaded. The early return also
                    // skips the GetReferencesEnabledState notification.
                    if (string.IsNullOrWhiteSpace(FileName))
                    {
                        Plugin.Unload();
                        return;
                    }

                    // SetOperationFile is not awaited here, so this catch sees only failures
                    // before its first await. Later failures are handled inside SetOperationFile
                    // itself.
                    SetOperationFile(FileName);
                }
                else if (IsUsingJalvirexService != Plugin.UseWcfService)
                {
                    // Same file but a different transport, e.g. the plugin last ran over direct
                    // calls and the harness now uses the WCF service, so the file is processed
                    // again.
                    Plugin.UseWcfService = IsUsingJalvirexService;
                    SetOperationFile(FileName);
                }

                FirePropertyChanged("GetReferencesEnabledState");
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private bool CanGetReferences(object param)
        {
            try
            {
                return GetReferencesEnabledState;
            }
            catch (Exception exp)
            {
                HandleException(exp);
                return false;
            }
        }

        /// <summary>
        /// Toggles the reference depth and re-resolves the plugin for the matching tag.
        /// </summary>
        private void OnGetReferences(object param)
        {
            try
            {
                // The command parameter must be a boxed bool. A null or non-bool parameter throws
                // here and is logged and shown by the catch below.
                GetReferencesDeep = (bool)param;
                // Because the tag changed, the factory may return a different plugin whose current
                // file differs, which triggers a fresh run on the same file.
                RefreshPluginView();
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private bool CanShowFileOperationProperties(object param)
        {
            try
            {
                return true;
            }
            catch (Exception exp)
            {
                HandleException(exp);
                return false;
            }
        }

        /// <summary>
        /// Shows one named, modeless properties dialog at a time.
        /// </summary>
        private void OnShowFileOperationProperties(object param)
        {
            const string fileOpPropsVW = "FileOperationPropertiesWindow";
            // A repeat click brings the existing dialog to the front instead of opening a second
            // copy.
            if (DialogService.IsDialogExists(fileOpPropsVW))
            {
                DialogService.ActivateDialog(fileOpPropsVW);
                return;
            }

            // The dialog gets the live property collections and a delegate rather than the API
            // object, so it reads JalvirexApi when it needs it.
            var vm = new FileOperationPropertiesViewModel(m_ProviderProperties, m_ProviderResultProperties, GetJalvirexApi);

            var view = ViewFactory.GetView("JALVIREX.Testing.TestHarness.Views.FileOperationPropertiesView");
            view.SetDataContext(vm);

            var settings = DialogSettings.Default;
            settings.Height = 450;
            settings.Width = 800;
            settings.WindowStyle = WindowStyle.SingleBorderWindow;
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            settings.Title = "File Operation Properties";
            settings.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/JALVIREX.Testing.TestHarness;component/Images/ToolsSmall.png", UriKind.RelativeOrAbsolute));
            settings.DialogName = fileOpPropsVW;
            settings.IsModalDialog = false;
            settings.DialogThemeName = GlobalConstants.UITheme;
            settings.Owner = ParentView.ParentWindow;

            DialogService.ShowDialog(view, settings);
        }

        /// <summary>
        /// Delegate target handed to the properties dialog.
        /// </summary>
        private IJalvirexApi GetJalvirexApi()
        {
            return JalvirexApi;
        }

        private bool CanRefreshFileOperation(object param)
        {
            try
            {
                return IsFileNameSet;
            }
            catch (Exception exp)
            {
                HandleException(exp);
                return false;
            }
        }

        private bool CanUnloadFileOperation(object param)
        {
            try
            {
                return IsFileNameSet;
            }
            catch (Exception exp)
            {
                HandleException(exp);
                return false;
            }
        }

        /// <summary>
        /// Re-runs the current plugin on the current file. A blank name does nothing.
        /// </summary>
        private void RefreshOperation()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return;
                }
                SetOperationFile(FileName);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private void OnRefreshFileOperation(object param)
        {
            RefreshOperation();
        }

        private void OnUnloadFileOperation(object param)
        {
            try
            {
                DoUnloadFileOperation();
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private bool CanResetFileOperationProperties(object param)
        {
            try
            {
                return m_ProviderProperties != null;
            }
            catch (Exception exp)
            {
                HandleException(exp);
                return false;
            }
        }

        /// <summary>
        /// Resets provider properties to their defaults in both the configuration API and the local
        /// list, but only after the user confirms.
        /// </summary>
        private void OnResetFileOperationProperties(object param)
        {
            try
            {
                var result = MessageBoxService.ShowConfirmation("This operation will reset all your changes on provider properties (if any). \nAre you sure you want to continue?");
                if (result == MessageResult.Yes)
                {
                    // The collection is cleared and refilled rather than replaced, so an open
                    // properties dialog bound to it updates. An exception partway through leaves
                    // only the properties processed so far.
                    m_ProviderProperties.Clear();
                    var availableProps = JalvirexApi.ConfigurationApi.GetProviderProperties(ProviderPropertyOptions.None);

                    foreach (var prop in availableProps)
                    {
                        // Each default is written back through the configuration API before the
                        // local model is added.
                        JalvirexApi.ConfigurationApi.UpdateProviderPropertyValue(prop.Id, prop.DefaultValue);

                        var propNew = new ProviderPropertyModel(prop);
                        propNew.Value = prop.DefaultValue;
                        m_ProviderProperties.Add(propNew);
                    }
                }
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private void OnShowFileLoadError(object param)
        {
            try
            {
                MessageBoxService.ShowError(FileOpsFailedExString);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private void OnShowWarnings(object param)
        {
            try
            {
                MessageBoxService.ShowWarning(WarningsString);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private bool CanLaunchMessageViewer(object param)
        {
            try
            {
                return _logger.IsLoggingEnabled();
            }
            catch (Exception exp)
            {
                HandleException(exp);
                return false;
            }
        }

        private void OnLaunchMessageViewer(object param)
        {
            try
            {
                _logger.Launch();
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        /// <summary>
        /// Starts the process viewer from a DMProcessViewer folder beside this assembly, or brings
        /// an already running copy to the front.
        /// </summary>
        private void OnLaunchDMProcessViewer(object param)
        {
            try
            {
                var dmViewer = "DMProcessViewer\\DMProcessViewer.exe";
                var location = Assembly.GetExecutingAssembly().Location;
                // The path is built relative to the executing assembly's folder, then normalized
                // by GetFullPath.
                var dmViewerPath = Path.Combine(Path.GetDirectoryName(location), dmViewer);
                dmViewerPath = Path.GetFullPath(dmViewerPath);

                if (!File.Exists(dmViewerPath))
                {
                    MessageBoxService.ShowError(string.Format("DMProcessViewer.exe does not exist. {0}", dmViewerPath));
                    return;
                }

                // Matching is by process name only. When several instances run, the first one
                // returned is restored and activated.
                var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(dmViewerPath));
                if (processes != null && processes.Length > 0)
                {
                    JALVIREX.Client.SDK.Utils.ShowWindow(processes[0].MainWindowHandle, 9 /*SW_RESTORE*/);
                    JALVIREX.Client.SDK.Utils.SetForegroundWindow(processes[0].MainWindowHandle);
                    return;
                }

                var psi = new ProcessStartInfo(dmViewerPath);
                Process.Start(psi);
            }
            catch (Exception exc)
            {
                // A Win32Exception carrying the cancellation code ends the command quietly; any
                // other failure is logged and shown.
                var win32ex = exc as System.ComponentModel.Win32Exception;
                if (win32ex != null)
                {
                    // If cancelled, just return.
                    if (win32ex.NativeErrorCode == 1223 /*ERROR_CANCELLED*/ )
                    {
                        return;
                    }
                }

                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        /// <summary>
        /// Passes the current instance id and the SettingsConsole folder beside this assembly to
        /// the SDK launcher.
        /// </summary>
        private void OnLaunchSettingsConsole(object param)
        {
            try
            {
                var settingsConsolPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                                      @"SettingsConsole");
                settingsConsolPath = Path.GetFullPath(settingsConsolPath);
                JALVIREX.Client.SDK.Utils.LaunchSettingsConsole(ApplicationState.Instance.JALVIREXInstanceId, settingsConsolPath);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private bool CanCopyFileNameToClipboard(object param)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(FileName);
            }
            catch (Exception exp)
            {
                HandleException(exp);
                return false;
            }
        }

        private void OnCopyFileNameToClipboard(object param)
        {
            try
            {
                Clipboard.SetText(FileName);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        private void OnCopyExceptionClipboard(object param)
        {
            try
            {
                Clipboard.SetText(FileOpsFailedExString);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        /// <summary>
        /// A null Plugin throws here, and the catch logs and shows the exception.
        /// </summary>
        private void OnCancelOperationCommand(object param)
        {
            try
            {
                Plugin.CancelOperation();
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        /// <summary>
        /// Opens a single modeless cache explorer, or activates it when it is already open.
        /// </summary>
        private void OnFrameworkCacheExplorer(object param)
        {
            try
            {
                const string cacheExplorerViewName = "CacheExplorerMainView";
                if (DialogService.IsDialogExists(cacheExplorerViewName))
                {
                    DialogService.ActivateDialog(cacheExplorerViewName);
                    return;
                }

                // The shared cache data gets the start mode before the explorer view model is
                // built around it.
                CacheControlData.ServiceStartMode = m_JALVIREXServiceStartMode;

                var vm = new CacheExplorerMainViewModel(JalvirexApi, CacheControlData);

                var view = ViewFactory.GetView("JALVIREX.Testing.FrameworkCache.Views.CacheExplorerMainView",
                                               typeof(CacheExplorerMainViewModel).Assembly);
                view.SetDataContext(vm);

                var settings = DialogSettings.Default;
                // The explorer is sized 50 units smaller than the main window in each dimension.
                settings.Height = Application.Current.MainWindow.Height - 50;
                settings.Width = Application.Current.MainWindow.Width - 50;
                settings.WindowStyle = WindowStyle.SingleBorderWindow;
                settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                settings.Title = "Framework Cache Explorer";
                settings.Icon = new System.Windows.Media.Imaging.BitmapImage(new
                    Uri(@"pack://application:,,,/JALVIREX.Testing.TestHarness;component/Images/ToolsSmall.png",
                        UriKind.RelativeOrAbsolute));
                settings.DialogName = cacheExplorerViewName;
                settings.IsModalDialog = false;
                settings.DialogThemeName = GlobalConstants.UITheme;

                DialogService.ShowDialog(view, settings);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
            }
        }

        /// <summary>
        /// Clears the file name first, so IsFileNameSet and the dependent commands turn off before
        /// results are cleared and the plugin unloads.
        /// </summary>
        private void DoUnloadFileOperation()
        {
            FileName = string.Empty;
            ClearData();
            if (Plugin != null)
            {
                Plugin.Unload();
            }
        }

        /// <summary>
        /// Receives initialization progress. Every status updates the progress text, and a Warning
        /// status that carries exceptions also builds and shows a summary.
        /// </summary>
        private void JalvirexInitializationStatusCallback(InitializationStatusArgs status)
        {
            ShowProgress(true, string.Format("Initializing JALVIREX : {0}", status.Information));

            Trace.WriteLine(status.Status + " = " + status.Information);

            var sb = new System.Text.StringBuilder();
            // Example: two warnings give a header line "completed with 2 warning(s):", a dashed
            // separator, then two lines each starting with ">> " and the exception message.
            if (status.Status == InitializationStatus.Warning)
            {
                if (status.WarningExceptions != null)
                {
                    var warningsCount = status.WarningExceptions.Count;
                    sb.AppendFormat("Jalvirex initialization has been completed with {0} warning(s):", warningsCount);
                    sb.AppendLine();
                    sb.AppendLine("------------------------------------------------------------");
                    foreach (var item in status.WarningExceptions)
                    {
                        sb.AppendFormat(">> {0}", item.Message);
                        sb.AppendLine();
                    }

                    WarningsString = sb.ToString();
                    MessageBoxService.ShowWarning(WarningsString);
                }
            }
        }

        /// <summary>
        /// Reads the configuration and starts mode-specific initialization. The dispatcher step
        /// afterwards loads properties and operations and then marks the model initialized.
        /// </summary>
        private void InitializeFileOperationSystem()
        {
            try
            {
                // Without a parseable start mode, nothing is initialized and IsInitialized keeps
                // its default of false, although the finally block still hides the progress.
                if (!Enum.TryParse(ConfigurationManager.AppSettings["JALVIREXServiceStartMode"], out m_JALVIREXServiceStartMode))
                {
                    MessageBoxService.ShowError("Missing configuration entry for 'JALVIREXServiceStartMode'");
                    return;
                }

                IsInitialized = false;

                ShowProgress(true, "Initializing ...");

                // Log notifications are routed to the same logger that backs the message viewer
                // command.
                var logConfiguration = JalvirexRollingLogExtensions.InitializeRollingLogConfig(new JalvirexLogNotifications(_logger));

                string commonProviderAssembliesLocation = string.Empty;
                List<string> providerAssemblies = null;

                // A missing or invalid JALVIREXComposedReference value leaves composed references off,
                // because TryParse writes false on failure.
                bool.TryParse(ConfigurationManager.AppSettings["JALVIREXComposedReference"], out m_ComposedReference);

                // Fills both the common assembly folder and the provider assembly list through ref
                // parameters.
                JALVIREX.Service.Initializer.Utils.ParseFileProviderConfigSettings(ref commonProviderAssembliesLocation, ref providerAssemblies);

                var jalvirexConfigFileLocation = ConfigurationManager.AppSettings["JALVIREX.Core.Configuration.ConfigFileLocation"];

                // The status callback passed here feeds the progress text and warning summary
                // during InitializeAsync.
                var initSettings = new CoreInitSettings(commonProviderAssembliesLocation,
                                                        providerAssemblies,
                                                        false,
                                                        logConfiguration,
                                                        jalvirexConfigFileLocation,
                                                        JalvirexInitializationStatusCallback);

                // The mode switch has no default branch, so an unlisted mode goes straight to the
                // dispatcher step with no API created.
                Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        switch (m_JALVIREXServiceStartMode)
                        {
                            case JALVIREXServiceStartMode.Direct:
                                await InitializeJALVIREXInDirectMode(initSettings);
                                break;

                            case JALVIREXServiceStartMode.SelfHosted:
                                await InitializeJALVIREXInSelfHostMode(initSettings);
                                JalvirexRollingLog.Instance.LogInformation("JALVIREX initialized successfully.");
                                break;

                            case JALVIREXServiceStartMode.WindowsService:
                                await InitializeJALVIREXInWindowsServiceMode(initSettings);
                                // If the monitor cannot be created, the task returns before the
                                // dispatcher step, so properties and operations are not loaded and
                                // IsInitialized stays false.
                                if (!TryInitializeJALVIREXWindowsMonitor())
                                {
                                    return;
                                }
                                break;

                            case JALVIREXServiceStartMode.CustomHosted:
                                await InitializeJALVIREXInCustomHostMode(initSettings);
                                JalvirexRollingLog.Instance.LogInformation("JALVIREX initialized successfully.");
                                break;
                        }

                        // UI-bound work is marshalled to the dispatcher. Properties load before
                        // operations, because selecting the first operation can run a plugin that
                        // reads them. IsInitialized is set last, so the view unlocks only after
                        // both are ready.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            LoadProviderProperties();
                            LoadFileOperations();
                            FireConnectionModePropertyChanged();
                            IsInitialized = true;
                        }));
                    }
                    catch (Exception exc)
                    {
                        // Errors from any initializer are also marshalled, so the log write and
                        // the exception display run on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            JalvirexRollingLog.Instance.LogError(exc.ToString());
                            HandleException(exc);
                        }));
                    }
                    finally
                    {
                        // Progress is hidden whether initialization succeeded, failed or returned
                        // early.
                        ShowProgress(false);
                    }
                }).Wait();
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);
                return;
            }
            finally
            {
                ShowProgress(false);
            }
        }

        /// <summary>
        /// Only ArgumentException is caught and reported by its message; any other exception
        /// reaches the task's catch.
        /// </summary>
        private bool TryInitializeJALVIREXWindowsMonitor()
        {
            try
            {
                m_JalvirexWinServiceMonitor = WindowsServiceMonitorUtil.CreateJALVIREXWindowsService();
            }
            catch (ArgumentException exc)
            {
                HandleException(exc.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the in-process core API. An AlreadyInitializedException is swallowed, so an
        /// already-initialized core counts as success.
        /// </summary>
        private async Task InitializeJALVIREXInDirectMode(CoreInitSettings initSettings)
        {
            JalvirexApi = new JalvirexCoreApi();
            try
            {
                await JalvirexApi.InitializeAsync(initSettings);
            }
            catch (AlreadyInitializedException)
            {
            }
        }

        /// <summary>
        /// Initializes the WCF API, starts the hosted service, then records its endpoint.
        /// </summary>
        private async Task InitializeJALVIREXInSelfHostMode(CoreInitSettings initSettings)
        {
            ShowProgress(true, "Initializing JALVIREX WCF Service...");
            var jalvirexApi = new JalvirexWcfServiceApi();
            JalvirexApi = jalvirexApi;

            try
            {
                await jalvirexApi.InitializeAsync(initSettings);
                // When InitializeAsync throws AlreadyInitialized, the service start and the URI
                // capture are both skipped.
                await jalvirexApi.StartJalvirexService();
                m_JALVIREXServiceUri = jalvirexApi.GetEndpointAddress().Uri;
            }
            catch (AlreadyInitializedException)
            {
            }
        }

        /// <summary>
        /// Stops the service only in SelfHosted mode, the only mode in which this class starts one,
        /// and only when the API really is the WCF type.
        /// </summary>
        private async Task StopJALVIREX()
        {
            if (m_JALVIREXServiceStartMode != JALVIREXServiceStartMode.SelfHosted)
            {
                return;
            }

            var jalvirexApi = JalvirexApi as JalvirexWcfServiceApi;
            if (jalvirexApi == null)
            {
                return;
            }

            await jalvirexApi.StopJalvirexService();
        }

        /// <summary>
        /// Only connects to an existing Windows service; nothing is started here, and monitoring is
        /// set up afterwards by the caller.
        /// </summary>
        private async Task InitializeJALVIREXInWindowsServiceMode(CoreInitSettings initSettings)
        {
            ShowProgress(true, "Connecting to JALVIREX Windows Service...");
            var jalvirexApi = new JalvirexWcfServiceApi();
            JalvirexApi = jalvirexApi;

            try
            {
                await jalvirexApi.InitializeAsync(initSettings);
                m_JALVIREXServiceUri = jalvirexApi.GetEndpointAddress().Uri;
            }
            catch (AlreadyInitializedException)
            {
            }
        }

        /// <summary>
        /// Connects like the Windows-service path but creates no monitor, and
        /// IsJalvirexServiceRunning reports true unconditionally in this mode.
        /// </summary>
        private async Task InitializeJALVIREXInCustomHostMode(CoreInitSettings initSettings)
        {
            ShowProgress(true, "Initializing JALVIREX WCF Service...");
            var jalvirexApi = new JalvirexWcfServiceApi();
            JalvirexApi = jalvirexApi;

            try
            {
                await jalvirexApi.InitializeAsync(initSettings);
                m_JALVIREXServiceUri = jalvirexApi.GetEndpointAddress().Uri;
            }
            catch (AlreadyInitializedException)
            {
            }
        }

        /// <summary>
        /// Loads properties once. Later calls keep the existing collection, and any edits made
        /// through the dialog.
        /// </summary>
        private void LoadProviderProperties()
        {
            if (m_ProviderProperties == null)
            {
                var prop = JalvirexApi.ConfigurationApi.GetProviderProperties(ProviderPropertyOptions.None);
                var collection = prop.ToProviderPropertyModels();
                m_ProviderProperties = new ObservableCollection<ProviderPropertyModel>(collection);
            }
        }

        /// <summary>
        /// Publishes the available operations and selects the first. An empty list would throw on
        /// the index access.
        /// </summary>
        private void LoadFileOperations()
        {
            FileOperations = JALVIREX.Testing.TestPlugins.Core.Data.FileOperationTypes.GetAll(IsComposedEnable);
            // This assignment triggers RefreshPluginView and SetupCacheOperations through the
            // SelectedFileOperation setter.
            SelectedFileOperation = FileOperations[0];
        }

        private void ShowProgress(bool progressStatus)
        {
            ShowProgress(progressStatus, "Loading ...");
        }

        /// <summary>
        /// Cancellation defaults to false, so every call that hides progress also disables the
        /// cancel button.
        /// </summary>
        private void ShowProgress(bool progressStatus, string showProgressText, bool allowCancellation = false)
        {
            ShowProgressStatus = progressStatus;
            ShowProgressText = showProgressText;
            AllowCancellation = allowCancellation;
        }

        /// <summary>
        /// Resets the error text, all three timings and the result rows, then re-raises the
        /// dependent notifications.
        /// </summary>
        private void ClearData()
        {
            // Clear the old error since there is no exception
            FileOpsFailedExString = string.Empty;
            LastMgrOperationElapsedTime = null;
            LastOperationElapsedTime = null;
            LastServiceOperationElapsedTime = null;

            // Clear the items collection
            m_ProviderResultProperties.Clear();

            Update();
        }

        /// <summary>
        /// Runs the current plugin on a file with progress shown. It reports completion to any
        /// stored callback, and on failure reports without timing information.
        /// </summary>
        public async Task SetOperationFile(string fileName)
        {
            try
            {
                // Without a plugin, the method fails here; the exception is logged and shown, and
                // the callback still gets a Completed status.
                if (Plugin == null)
                {
                    throw new Exception("Operation is neither implemented nor initialized");
                }

                // The cancel button is enabled only if the plugin reports support for
                // cancellation.
                ShowProgress(true, "Processing ...", Plugin.SupportCancel);

                await SetOperationFileAsync(fileName);

                // The callback is queued with BeginInvoke rather than called directly. It carries
                // the three timings that SetOperationFileAsync just stored.
                if (m_Callback != null)
                    m_Callback.BeginInvoke(new OperCallbackEventArgs(fileName, SelectedFileOperation, OperStatus.Completed)
                    {
                        TimingInfo = new OperTimingInfo()
                        {
                            TotalMgrExecutionTime = LastMgrOperationElapsedTime,
                            TotalProviderExecutionTime = LastOperationElapsedTime,
                            TotalServiceExecutionTime = LastServiceOperationElapsedTime,
                        }
                    }, null, null);
            }
            catch (Exception exc)
            {
                JalvirexRollingLog.Instance.LogError(exc.ToString());
                HandleException(exc);

                // On failure the status is still Completed, but the event has no TimingInfo.
                if (m_Callback != null)
                    m_Callback.BeginInvoke(new OperCallbackEventArgs(fileName, SelectedFileOperation, OperStatus.Completed), null, null);

            }
            finally
            {
                ShowProgress(false);
            }
        }

        /// <summary>
        /// Clears old results first so runs never mix. A blank name stops after clearing and leaves
        /// FileName as it was.
        /// </summary>
        public async Task SetOperationFileAsync(string fileName)
        {
            ClearData();

            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            // Load new file, resolve children items
            FileName = fileName;
            // A null result from the plugin would throw at the ErrorString access below, and
            // SetOperationFile's catch handles that.
            JALVIREX.Testing.TestPlugins.Core.Currency.SetFileResult result = null;

            string errors = string.Empty;

            JalvirexRollingLog.Instance.LogInformation("Calling plugin SetFileAsync method ...");
            var stopWatch = new Stopwatch();
            // The disposable wrapper times the plugin call, starting the watch on entry and
            // stopping it on exit.
            using (new StopwatchStartAndStop(stopWatch))
            {
                result = await Plugin.SetFileAsync(fileName);
            }
            JalvirexRollingLog.Instance.LogInformation("Received response from plugin ...");

            // Update errors if any
            errors = result.ErrorString;

            // Result rows are appended after ClearData has emptied the collection, so only this
            // run's rows remain.
            if (result.FileOperationResultProperties != null && result.FileOperationResultProperties.Count > 0)
            {
                foreach (var item in result.FileOperationResultProperties)
                {
                    m_ProviderResultProperties.Add(item.Value);
                }
            }

            // The plugin's error text replaces any previous one; an empty string turns
            // FileOpsFailed off.
            FileOpsFailedExString = errors;

            // The timings reported by the plugin overwrite those cleared at the start of the run.
            LastOperationElapsedTime = result.TotalProviderExecutionTime;
            LastMgrOperationElapsedTime = result.TotalMgrExecutionTime;
            LastServiceOperationElapsedTime = result.TotalServiceExecutionTime;

            Update();
        }

        /// <summary>
        /// Re-raises notifications for the file and error-state properties after their backing data
        /// changed.
        /// </summary>
        public void Update()
        {
            FirePropertyChanged("CanSelectedRefsBeWritten");
            FirePropertyChanged("CanAllRefsBeWritten");
            FirePropertyChanged("CanRefBeEdited");
            FirePropertyChanged("FileOpsFailedExString");
            FirePropertyChanged("FileOpsFailed");
            FirePropertyChanged("ProcessStatsAvailable");
        }

        /// <summary>
        /// Note the argument order of memory then CPU. Once called, the stats area stays available
        /// for the life of the model.
        /// </summary>
        public void SetProcessStatsAvailable(int memory, int cpu)
        {
            CPUUsage = cpu;
            MemoryUsage = memory;
            ProcessStatsAvailable = true;
        }

        /// <summary>
        /// Raised after the API object exists, so the transport flag, running state, tooltip and
        /// image are re-read together.
        /// </summary>
        private void FireConnectionModePropertyChanged()
        {
            FirePropertyChanged("IsUsingJalvirexService");
            FireServicePropertyChanged();
        }

        private void FireServicePropertyChanged()
        {
            FirePropertyChanged("IsJalvirexServiceRunning");
            FirePropertyChanged("JalvirexConnectionTooltip");
            FirePropertyChanged("JalvirexConnectionImage");
        }

        /// <summary>
        /// Toggles the framework cache based on the state reported by the API, not on the local
        /// CacheControlData, and then mirrors the new state into it.
        /// </summary>
        private void OnCacheOnOffCommand(object param)
        {
            try
            {
                // Failures here are shown but not written to the rolling log, unlike the other
                // commands.
                var cacheStatus = JalvirexApi.FrameworkApi.IsCacheEnabled();

                if (!cacheStatus)
                {
                    JalvirexApi.FrameworkApi.EnableCache();
                    CacheControlData.SetCacheEnable(true);
                }
                else
                {
                    JalvirexApi.FrameworkApi.DisableCache();
                    CacheControlData.SetCacheEnable(false);
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        /// <summary>
        /// Called by plugins to get a list of provider properties
        /// </summary>
        /// <returns>List of provider properties</returns>
        public Dictionary<string, string> GetProviderProperties()
        {
            // Requires initialization to have loaded the properties. Duplicate property names make
            // ToDictionary throw an ArgumentException.
            return m_ProviderProperties.ToDictionary(x => x.Name, x => x.Value);
        }

        /// <summary>
        /// Called by plugins to update a file operation provider property results table.
        /// </summary>
        public void UpdateProviderResultProperties(IDictionary<string, ProviderPropertyResult> items)
        {
            // A null argument clears the results table and is the only way for a plugin to empty
            // it.
            if (items == null)
            {
                m_ProviderResultProperties.Clear();
                return;
            }

            // Entries are appended without clearing, so repeated calls accumulate rows until the
            // next ClearData.
            foreach (var item in items)
            {
                m_ProviderResultProperties.Add(item.Value);
            }
        }

        /// <summary>
        /// A Started status clears the three timings and shows progress with the plugin's message;
        /// a Completed status hides progress; every other status is ignored.
        /// </summary>
        public void NotifyOperationStatus(OperationStatusInfo statusInfo)
        {
            if (statusInfo.Status == OperationStatus.Started)
            {
                LastMgrOperationElapsedTime = null;
                LastOperationElapsedTime = null;
                LastServiceOperationElapsedTime = null;
                ShowProgress(true, statusInfo.StatusMessage);
            }
            else if (statusInfo.Status == OperationStatus.Completed)
            {
                // Hiding progress also resets the text to "Loading ..." and disables cancellation.
                ShowProgress(false);
            }
        }

        /// <summary>
        /// Uses "Processing ..." as the default status message.
        /// </summary>
        public void NotifyOperationStatus(OperationStatus status)
        {
            NotifyOperationStatus(status, "Processing ...");
        }

        public void NotifyOperationStatus(OperationStatus status, string statusMessage)
        {
            NotifyOperationStatus(new OperationStatusInfo() { Status = status, StatusMessage = statusMessage });
        }

        /// <summary>
        /// A null timing object clears all three timings instead of leaving stale values.
        /// </summary>
        public void UpdateElapsedTime(OperTimingInfo timingInfo)
        {
            if (timingInfo != null)
            {
                LastOperationElapsedTime = timingInfo.TotalProviderExecutionTime;
                LastMgrOperationElapsedTime = timingInfo.TotalMgrExecutionTime;
                LastServiceOperationElapsedTime = timingInfo.TotalServiceExecutionTime;
            }
            else
            {
                LastOperationElapsedTime = null;
                LastMgrOperationElapsedTime = null;
                LastServiceOperationElapsedTime = null;
            }
        }

        /// <summary>
        /// Entry point for outside callers. The callback receives the outcome of the run.
        /// </summary>
        public async Task SetOperationFileAsync(string fileName, Action<OperCallbackEventArgs> callback)
        {
            // While another operation is showing progress, the caller gets an immediate Processing
            // reply and nothing runs. The callback must be non-null in that case.
            if (ShowProgressStatus)
            {
                var progressArgs = new OperCallbackEventArgs(fileName, SelectedFileOperation, OperStatus.Processing);
                callback.BeginInvoke(progressArgs, null, null);
                return;
            }

            // The callback is stored before running, so SetOperationFile can report to it.
            m_Callback = callback;

            // A blank name re-runs the current file, e.g. an empty string while a file is loaded
            // processes that file again.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = FileName;
            }

            await SetOperationFile(fileName);
        }

        /// <summary>
        /// Lets a caller switch both the file and the operation in one step.
        /// </summary>
        public void NotifyOperationChanged(string operationIdentifier, string selectedFilePath)
        {
            // A blank path is ignored entirely: neither the file nor the operation changes.
            if (string.IsNullOrWhiteSpace(selectedFilePath))
                return;

            // The file is set before the operation, so the refresh triggered by the selection sees
            // the new name and runs the plugin on it.
            FileName = selectedFilePath;

            // An unrecognized identifier still leaves the new file name set, but no operation is
            // selected and no refresh runs.
            switch (operationIdentifier)
            {
                case "File Properties":
                    SelectedFileOperation = operationIdentifier;
                    break;

                // The tags match GetReferencesTag, and each one sets the reference depth and
                // selects the File References operation.
                case "First Level":
                    GetReferencesDeep = false;
                    SelectedFileOperation = "File References";
                    break;

                case "All Levels":
                    GetReferencesDeep = true;
                    SelectedFileOperation = "File References";
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Disposes the base first, then the monitor, then stops any self-hosted service.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The null-conditional skips modes in which no monitor was created.
            m_JalvirexWinServiceMonitor?.Dispose();
            // Waits at most five seconds; the result of Wait is ignored, so disposal continues
            // even if the service has not stopped.
            StopJALVIREX().Wait(TimeSpan.FromSeconds(5));
        }

        #endregion Private Methods
    }
}

using JALVIREX.Client.SDK;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Common.Utils;
using JALVIREX.Core.Contracts;
using JALVIREX.Logger;
using JALVIREX.Service.Contracts;
using JALVIREX.Service.Initializer;
using Utils = JALVIREX.Service.Initializer.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace JALVIREX.Testing.Common
{
    /// <summary>
    /// Jalvirex Api helper class.
    /// </summary>
    public class JalvirexApiHelper : IDisposable
    {
        /// <summary>
        /// This tracks disposal per instance only. The API and the start mode are static, so
        /// disposing any instance clears state shared by all.
        /// </summary>
        private bool m_IsDisposed = false;

        /// <summary>
        /// The JALVIREX API
        /// </summary>
        private static IJalvirexApi m_jalvirexApi = null;

        /// <summary>
        /// The JALVIREX service start mode
        /// </summary>
        private static JALVIREXServiceStartMode m_JALVIREXServiceStartMode = JALVIREXServiceStartMode.Direct;

        private static IDataManagementLogger _logger = new NoOpDataManagementLogger();

        public static IJalvirexApi JalvirexApi
        {
            get
            {
                // Lazy getter. The first read, or a read after ClearJalvirexAPI, initializes with
                // isInstalledVersion false and blocks until it finishes.
                if (m_jalvirexApi == null)
                {
                    InitJalvirexAPI().Wait();
                }
                return m_jalvirexApi;
            }

            private set
            {
                m_jalvirexApi = value;
            }
        }

        public static JALVIREXServiceStartMode ServiceStartMode
        {
            get 
            {
                return m_JALVIREXServiceStartMode;
            }
        }

        public static bool IsJalvirexInitialized
        {
            get
            {
                // Becomes true as soon as a mode helper assigns the API, before its initialization
                // is awaited.
                return m_jalvirexApi != null;
            }
        }

        /// <summary>
        /// If JALVIREX has been initialized in windows service mode, start the service.
        /// </summary>
        public static void StartWindowsService()
        {
            // Start, stop, restart and uninstall do nothing outside windows-service mode. The mode
            // is whatever InitJalvirexAPI last parsed, and Direct before that.
            if (m_JALVIREXServiceStartMode == JALVIREXServiceStartMode.WindowsService)
            {
                JALVIREXWindowsServiceManager.Instance.StartJalvirexWinService();
            }
        }

        /// <summary>
        /// If JALVIREX has been initialized in windows service mode, stop the service.
        /// </summary>
        public static void StopWindowsService()
        {
            if (m_JALVIREXServiceStartMode == JALVIREXServiceStartMode.WindowsService)
            {
                JALVIREXWindowsServiceManager.Instance.StopJalvirexWinService();
            }
        }

        /// <summary>
        /// If JALVIREX has been initialized in windows service mode, restart the service.
        /// </summary>
        public static void RestartWindowsService()
        {
            if (m_JALVIREXServiceStartMode == JALVIREXServiceStartMode.WindowsService)
            {
                JALVIREXWindowsServiceManager.Instance.RestartJalvirexWinService();
            }
        }

        /// <summary>
        /// If JALVIREX has been initialized in windows service mode, uninstall the service.
        /// </summary>
        public static void UninstallWindowsService()
        {
            if (m_JALVIREXServiceStartMode == JALVIREXServiceStartMode.WindowsService)
            {
                JALVIREXWindowsServiceManager.Instance.UninstallJalvirexWinService();
            }
        }

        /// <summary>
        /// Clears the jalvirex API.
        /// </summary>
        public static void ClearJalvirexAPI()
        {
            // Clears the instance id as well, so the next InitJalvirexAPI reads it again from
            // configuration. The installed Windows service is not touched.
            ApplicationState.Instance.JALVIREXInstanceId = null;
            m_jalvirexApi = null;
        }

        /// <summary>
        ///  Creates a JALVIREX api using the configured start mode, if none exists before.
        /// </summary> 
        public async static Task InitJalvirexAPI(bool isInstalledVersion = false)
        {
            // A second call throws. Call ClearJalvirexAPI first to initialize again.
            if (IsJalvirexInitialized)
            {
                throw new InvalidOperationException("JALVIREX has been already initialized once.");
            }

            string jalvirexInstanceId = ConfigurationManager.AppSettings["JALVIREXInstanceId"];
            // A missing or blank setting is stored as an empty string, never null.
            ApplicationState.Instance.JALVIREXInstanceId = string.IsNullOrWhiteSpace(jalvirexInstanceId) ? string.Empty : jalvirexInstanceId;

            // TryParse writes straight into the static field and is case-sensitive. Numeric text
            // also parses; a number matching no case below creates no API.
            bool isParsed = Enum.TryParse(ConfigurationManager.AppSettings["JALVIREXServiceStartMode"], out m_JALVIREXServiceStartMode);
            if (!isParsed)
            {
                Assert.Fail("'JALVIREXServiceStartMode' is not properly set.");
            }

            // Installs a default context only when none exists, so initialization code that reads
            // SynchronizationContext.Current gets a non-null one. An existing context is kept.
            if(System.Threading.SynchronizationContext.Current == null)
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Threading.SynchronizationContext());
            }
            // Rolling log output is rooted at ".", the current working directory.
            JalvirexRollingLogConfiguration rollingLogConfig = JALVIREX.Logger.JalvirexRollingLogExtensions.InitializeRollingLogConfig(new JalvirexLogNotifications(_logger), ".");
            string pipelineFolderPath = Utils.ParseFileProviderPipelineFolder();
            string coreConfigFilePath = ConfigurationManager.AppSettings["JALVIREX.Core.Configuration.ConfigFileLocation"];
            CoreInitSettings initSettings = new CoreInitSettings(pipelineFolderPath, false, rollingLogConfig, coreConfigFilePath, JalvirexInitializationStatusCallback);

            // There is no default case, so an unlisted mode leaves m_jalvirexApi null.
            switch (m_JALVIREXServiceStartMode)
            {
                case JALVIREXServiceStartMode.Direct:

                    await InitializeJALVIREXInDirectMode(initSettings);
                    break;

                case JALVIREXServiceStartMode.SelfHosted:

                    await InitializeJALVIREXInSelfHostMode(initSettings);
                    break;

                case JALVIREXServiceStartMode.WindowsService:

                    await InitializeJALVIREXInWindowsServiceMode(initSettings, isInstalledVersion);
                    break;
                case JALVIREXServiceStartMode.CustomHosted:

                    await InitializeJALVIREXInCustomHostMode(initSettings);
                    break;
            }
        }

        /// <summary>
        /// Initializes the jalvirex in direct mode.
        /// </summary>
        private static async Task InitializeJALVIREXInDirectMode(CoreInitSettings initSettings)
        {
            // Assigned before initialization, so an exception other than
            // AlreadyInitializedException leaves a non-null API behind.
            m_jalvirexApi = new JalvirexCoreApi();
            try
            {
                await m_jalvirexApi.InitializeAsync(initSettings);
                // If the API step throws AlreadyInitializedException, this core step is skipped as
                // well.
                await JalvirexServiceManager.Instance.InitializeCore(initSettings).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (AlreadyInitializedException)
            {
                // JALVIREX already initialized from test dll. Do nothing.
            }
        }

        /// <summary>
        /// Initializes the JALVIREX in self-host mode.
        /// </summary>
        private static async Task InitializeJALVIREXInSelfHostMode(CoreInitSettings initSettings)
        {
            JalvirexWcfServiceApi jalvirexApi = new JalvirexWcfServiceApi();
            m_jalvirexApi = jalvirexApi;
            try
            {
                await jalvirexApi.InitializeAsync(initSettings);
                // The service is started only after the API initialization has completed.
                await jalvirexApi.StartJalvirexService();
            }
            catch (AlreadyInitializedException)
            {
                // JALVIREX already initialized from test dll. Do nothing.
            }
        }

        /// <summary>
        /// Initializes the JALVIREX in windows-service mode.
        /// </summary>
        private static async Task InitializeJALVIREXInWindowsServiceMode(CoreInitSettings initSettings, bool isInstalledVersion = false)
        {
            JalvirexWcfServiceApi jalvirexApi = new JalvirexWcfServiceApi();
            m_jalvirexApi = jalvirexApi;
            try
            {
                // The service is installed before the API initializes. Install failures are not
                // caught here.
                JALVIREXWindowsServiceManager.Instance.InstallJalvirexWinService();
                await jalvirexApi.InitializeAsync(initSettings).ConfigureAwait(false);
            }
            catch (AlreadyInitializedException)
            {
                // JALVIREX already initialized from test dll. Do nothing.
            }
        }

        /// <summary>
        /// Initializes the jalvirex in custom host mode.
        /// </summary>
        private static async Task InitializeJALVIREXInCustomHostMode(CoreInitSettings initSettings)
        {
            JalvirexWcfServiceApi jalvirexApi = new JalvirexWcfServiceApi();
            m_jalvirexApi = jalvirexApi;
            try
            {
                await jalvirexApi.InitializeAsync(initSettings).ConfigureAwait(continueOnCapturedContext: false);
                // Same two-step order as direct mode, but through the WCF client API.
                await JalvirexServiceManager.Instance.InitializeCore(initSettings).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (AlreadyInitializedException)
            {
                // JALVIREX already initialized from test dll. Do nothing.
            }
        }

        private static void JalvirexInitializationStatusCallback(InitializationStatusArgs status)
        {
            // Progress messages go to Trace only. The no-op logger receives nothing from here.
            Trace.WriteLine(status.Status + " = " + status.Information);
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~JalvirexApiHelper()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose pattern the class
        /// </summary>
        /// <param name="disposing">True if specify the class is disposing, false otherwise</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. The finalizer path only sets the flag, so a finalizer
            // never uninstalls the service or clears the API.
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    // Uninstalls before dropping the API. Unlike ClearJalvirexAPI, this leaves
                    // ApplicationState.Instance.JALVIREXInstanceId set.
                    UninstallWindowsService();
                    m_jalvirexApi = null;
                }
            }

            m_IsDisposed = true;
        }

        #endregion
    }
}

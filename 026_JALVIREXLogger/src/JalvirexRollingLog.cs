using JALVIREX.Logger.Logging;
using System;

namespace JALVIREX.Logger
{
    /// <summary>
    /// Controls JALVIREX RollingLog log entering.  Wrapper class for JALVIREX.Logger
    /// </summary>
    public class JalvirexRollingLogConfiguration
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="JalvirexRollingLogConfiguration"/> class from being created.
        /// </summary>
        private JalvirexRollingLogConfiguration()
        {
        }

        /// <summary>
        /// Gets the rolling log cfg file to use.
        /// </summary>
        /// <value>
        /// The rolling log cfg file.
        /// </value>
        public string RollingLogCfgFile
        {
            // Holds the path with environment variables already expanded, unless it was null or
            // whitespace.
            get;
            private set;
        }

        /// <summary>
        /// Gets the rolling log cfg to use.
        /// </summary>
        /// <value>
        /// The rolling log cfg.
        /// </value>
        public RollingLogConfiguration RollingLogCfg
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the rolling log notifications interface to use.
        /// </summary>
        /// <value>
        /// The rolling log notifications.
        /// </value>
        public IRollingLogNotifications RollingLogNotificationsInterface
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Creates the confguration from file.
        /// </summary>
        /// <param name="rollingLogCfgFile">The rolling log configuration file.</param>
        /// <param name="iLogNotifications">The rolling log notifications interface.</param>
        /// <returns></returns>
        public static JalvirexRollingLogConfiguration CreateConfgurationFromFile(string rollingLogCfgFile, IRollingLogNotifications iLogNotifications)
        {
            // Only a non-blank path is expanded; null, empty or whitespace is kept as given, and
            // RollingLogCfg stays null on this path.
            return new JalvirexRollingLogConfiguration()
                          {
                              RollingLogCfgFile = string.IsNullOrWhiteSpace(rollingLogCfgFile) ? rollingLogCfgFile : Environment.ExpandEnvironmentVariables(rollingLogCfgFile),
                              RollingLogNotificationsInterface = iLogNotifications 
                          };
        }
        
        /// <summary>
        /// Creates the confguration.
        /// </summary>
        /// <param name="rollingLogCfg">The rolling log cfg.</param>
        /// <param name="iLogNotifications">The rolling log notifications interface.</param>
        /// <returns></returns>
        public static JalvirexRollingLogConfiguration CreateConfguration(RollingLogConfiguration rollingLogCfg, IRollingLogNotifications iLogNotifications)
        {
            // Sets only the in-memory configuration; RollingLogCfgFile stays null.
            return new JalvirexRollingLogConfiguration()
            {
                RollingLogCfg = rollingLogCfg,
                RollingLogNotificationsInterface = iLogNotifications
            };
        }
    }

    /// <summary>
    /// Controls JALVIREX RollingLog log entering.  Wrapper class for JALVIREX.Logger
    /// </summary>
    /// <seealso cref="JALVIREX.Logger.Logging.RollingLogSingleton" />
    public class JalvirexRollingLog : RollingLogSingleton
    {
        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="JalvirexRollingLog"/> class from being created.
        /// </summary>
        private JalvirexRollingLog()
        {
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="JalvirexRollingLog" /> class from being created.
        /// </summary>
        /// <param name="initEx">The initialize ex.</param>
        private JalvirexRollingLog(Exception initEx)
            : base(initEx)
        {
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Sets the configuration.
        /// </summary>
        /// <param name="cfg">The configuration.</param>
        /// <returns><c>true</c> if the configuration was set; otherwise, <c>false</c>.</returns>
        public static bool SetConfguration(JalvirexRollingLogConfiguration cfg)
        {
            // The three values are passed as they are, so a configuration built from a file has a
            // null RollingLogCfg and one built in memory has a null file path.
            bool isSetCfg = _SetConfguration(cfg.RollingLogCfgFile, cfg.RollingLogCfg, cfg.RollingLogNotificationsInterface);

            // The version banner is written only when the configuration was accepted, so a failed
            // setup writes nothing.
            if (isSetCfg)
            {
                //show the JALVIREX version at the end of init
                string platform = "x86";
                // Pointer size gives the running process width: 4 bytes means a 32-bit process, 8
                // means 64-bit.
                if (System.IntPtr.Size == 4)
                {
                    platform = "x86"; //32bit
                }
                else
                {
                    platform = "x64"; //64bit
                }
                string build = "Release";
                string posLogLine = "======== ";
                // Reads the file version of the assembly that holds this code, not of the host
                // executable.
                string versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
                posLogLine += string.Format("JALVIREX Version {0} {1} {2}", versionInfo, platform, build);                
                posLogLine += " ========";               
               
                Instance.LogInformation(posLogLine, null);
            }

            return isSetCfg;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static RollingLogSingleton Instance
        {
            get
            {
                // Returns the base singleton, so every caller shares the one rolling log.
                return RollingLogSingleton._Instance;
            }
        }

        /// <summary>
        /// Enters a message for a service method into the log.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="method">The method.</param>
        /// <param name="eventType">The event type.</param>
        /// <param name="properties">The properties.</param>
        public static void LogServiceMethod(string serviceName, string method, EventType eventType, System.Collections.Generic.IDictionary<string, object> properties = null, [System.Runtime.CompilerServices.CallerMemberName]string memberName = "", [System.Runtime.CompilerServices.CallerFilePath]string sourceFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber]int sourceLineNumber = 0)
        {
            // The method name goes in as the message and the service name as the sub-category,
            // under the fixed category "Service".
            Instance.LogMessage(method, "Service", serviceName, eventType, properties, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public static void Dispose()
        {
            // Errors from disposal are ignored so shutdown code can call this without its own
            // handler.
            try
            {
                RollingLogSingleton._Instance.Dispose();
            }
            catch
            {
                //suppress
            }
        }
        #endregion
    }
}

using System;
using System.IO;
using System.Reflection;
using JALVIREX.Common.Utils;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// Class for storing the rolling log configuration file settings.
    /// </summary>
    public class RollingLogConfiguration
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RollingLogConfiguration" /> class.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> to enable this logging configuration</param>
        /// <param name="fileLocation">The file location.</param>
        /// <param name="fileBaseName">Base name of the file.</param>
        /// <param name="fileDateFormat">The file date format.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="eventLogSource">The event log source.</param>
        public RollingLogConfiguration(bool enabled, string fileLocation, string fileBaseName, string fileDateFormat, string fileExtension, string eventLogSource, int keeplogsfor, bool processInline
            , EventTypes eventTypes, LogMessageTypes messageTypes, string standardMessageCategory)
        {
            // The configured log path is a format string; slot {0} becomes the instance id, so
            // "Logs\{0}" with id 3 becomes "Logs\3".
            string configuredPathMacrosExpanded = string.Format(ApplicationEnvironment.LogPath, ApplicationState.Instance.JALVIREXInstanceId);
            // This full default is used when no file location is given or the given rooted path
            // cannot be used.
            string fullPath = Path.GetFullPath(configuredPathMacrosExpanded);
            
            if (!string.IsNullOrWhiteSpace(fileLocation))
            {
                string configuredPathExpanded = Environment.ExpandEnvironmentVariables(fileLocation);
                // A relative location is placed under the default log path, for example "sub"
                // becomes "<logpath>\sub".
                if (!Path.IsPathRooted(configuredPathExpanded))
                {
                    fullPath = Path.GetFullPath(Path.Combine(configuredPathMacrosExpanded, configuredPathExpanded));
                }
                else if (Directory.Exists(Directory.GetDirectoryRoot(configuredPathExpanded)))
                {
                    fullPath = configuredPathExpanded;
                }
            }

            Enabled = enabled;
            FileLocation = fullPath;
            FileBaseName = fileBaseName;
            FileDateFormat = fileDateFormat;
            FileExtension = fileExtension;
            EventLogSource = eventLogSource;
            // Any value below -1 is clamped to -1, so -1 is the single stored "keep forever"
            // value.
            KeepLogsFor = Math.Max(-1, keeplogsfor);
            ProcessInline = processInline;
            MessageType = messageTypes;
            EventTypes = eventTypes;
            StandardMessageCategory = standardMessageCategory;

            // With a blank base name this is just the folder, and LogFileEnabled is then false.
            FullFileBaseName = Path.Combine(FileLocation, FileBaseName);
            // The path can still be relative if the default log path was relative and the process
            // directory changed.
            if (!Path.IsPathRooted(FullFileBaseName))
            {
                // Try and find the executable assembly path, if we are dynamically loading this log via an assembly. 
                var assyExecPath = PathExtension.GetAssemblyDirectory(Assembly.GetExecutingAssembly()); // We do not have an executable but a DLL
                // A relative path is anchored at the folder of this assembly, which may not be the
                // host executable's folder.
                FullFileBaseName = Path.Combine(assyExecPath, FullFileBaseName);
            }
            
            // Resolves ".." and similar parts so the stored path is absolute.
            FullFileBaseName = Path.GetFullPath(FullFileBaseName); // Complete the path    
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether log queues will be processed as they are added to the log rather than in a queued thread.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [process inline]; otherwise, <c>false</c>.
        /// </value>
        public bool ProcessInline { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="RollingLogConfiguration" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled { get; private set; }

        /// <summary>
        /// Gets the event types.
        /// </summary>
        /// <value>
        /// The event types.
        /// </value>
        public EventTypes EventTypes { get; private set; }

        /// <summary>
        /// Gets the event log source.
        /// </summary>
        /// <value>
        /// The event log source.
        /// </value>
        public string EventLogSource { get; private set; }

        /// <summary>
        /// Gets the number of days to keep log files. Less than zero means keep forever.
        /// </summary>
        /// <value>
        /// The number of days to keep log files.
        /// </value>
        public int KeepLogsFor { get; private set; }

        /// <summary>
        /// Gets the file extension of log files.
        /// </summary>
        /// <value>
        /// The file extension of log files.
        /// </value>
        public string FileExtension { get; private set; }

        /// <summary>
        /// Gets the rolling file date format.
        /// </summary>
        /// <value>
        /// The rolling file date format.
        /// </value>
        public string FileDateFormat { get; private set; }
        
        /// <summary>
        /// Gets the log file base name.
        /// </summary>
        /// <value>
        /// The log file base name.
        /// </value>
        public string FileBaseName { get; private set; }

        /// <summary>
        /// Gets the folder location for log files.
        /// </summary>
        /// <value>
        /// The folder location for log files.
        /// </value>
        public string FileLocation { get; private set; }

        /// <summary>
        /// Gets the message types to process.
        /// </summary>
        /// <value>
        /// The message types to process.
        /// </value>
        public LogMessageTypes MessageType { get; private set; }


        /// <summary>
        /// Gets a value indicating whether to log trace messages.
        /// </summary>
        /// <value>
        /// <c>true</c> if [log trace messages]; otherwise, <c>false</c>.
        /// </value>
        public bool LogTraceMessages => (MessageType & LogMessageTypes.Trace) != 0;

        /// <summary>
        /// Gets a value indicating whether to log standard messages.
        /// </summary>
        /// <value>
        /// <c>true</c> if [log standard messages]; otherwise, <c>false</c>.
        /// </value>
        public bool LogStandardMessages => (MessageType & LogMessageTypes.Standard) != 0;
                
        /// <summary>
        /// Gets a value indicating whether [log custom messages].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [log custom messages]; otherwise, <c>false</c>.
        /// </value>
        public bool LogCustomMessages => (MessageType & LogMessageTypes.Custom) != 0;
        

        /// <summary>
        /// Gets a value indicating whether [log custom begin messages].
        /// </summary>
        /// <value>
        /// <c>true</c> if [log custom begin messages]; otherwise, <c>false</c>.
        /// </value>
        public bool LogCustomBeginMessages => (MessageType & LogMessageTypes.CustomBegin) != 0;

        /// <summary>
        /// Gets a value indicating whether [log custom end messages].
        /// </summary>
        /// <value>
        /// <c>true</c> if [log custom end messages]; otherwise, <c>false</c>.
        /// </value>
        public bool LogCustomEndMessages => (MessageType & LogMessageTypes.CustomEnd) != 0;

        /// <summary>
        /// Gets the standard message category.
        /// </summary>
        /// <value>
        /// The standard message category.
        /// </value>
        public string StandardMessageCategory { get; private set; }

        /// <summary>
        /// Gets the full file base name.
        /// </summary>
        /// <value>
        /// The full file base name.
        /// </value>
        public string FullFileBaseName { get; internal set; }


        /// <summary>
        /// Gets a value indicating whether [log file enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [log file enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool LogFileEnabled => !string.IsNullOrWhiteSpace(FileBaseName);

        #endregion Public Properties
    }
}

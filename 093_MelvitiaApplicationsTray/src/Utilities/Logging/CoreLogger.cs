/*
 * Bundles the loggers the server core expects behind one object: it keeps the general logger and
 * host application details it is given and builds the request logger, analytics logger and Windows
 * event log writer itself. The request logger is created before the analytics logger, which takes
 * it as a dependency. Disposing stops only the request logger, whose manager runs a worker thread.
 */
using System;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Process;
using Melvitia.Server.Core;
using JetBrains.Annotations;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    internal sealed class CoreLogger : Server.Core.Utils.LoggingInterfaces.ICoreLogger, IDisposable
    {
        private readonly IProcessManager _iProcessManager;
        private readonly AdpAnalytics _adpLogger;
        private readonly WindowsEventLog _windowsEventLog;
        private readonly RequestLogger _requestLogger;

        public CoreLogger(IProcessManager iProcessManager, Autodesk.Common.Logging.ILogger logger, IHostApplication hostApplication)
        {
            // Each argument goes through the null check before anything is assigned.
            Autodesk.Extensions.Check.IsNotNull(iProcessManager, nameof(iProcessManager));
            Autodesk.Extensions.Check.IsNotNull(logger, nameof(logger));
            Autodesk.Extensions.Check.IsNotNull(hostApplication, nameof(hostApplication));

            _iProcessManager = iProcessManager;
            Logger = logger;
            HostApp = hostApplication;
            
            // Passing this before construction ends is workable because HostApp is already
            // assigned, and the request logs manager's worker thread, started inside this call,
            // reads HostApp from it.
            _requestLogger = new RequestLogger(_iProcessManager, this);
            _adpLogger = new AdpAnalytics(_requestLogger, _iProcessManager);
            _windowsEventLog = new WindowsEventLog();
        }

        /// <summary>
        /// Information about the host application.
        /// </summary>
        public IHostApplication HostApp { get; }

        /// <summary>
        /// The logging service
        /// </summary>
        [NotNull]
        public Autodesk.Common.Logging.ILogger Logger { get; }

        /// <summary>
        /// ADP logger
        /// </summary>
        public IAdpLogger AdpLogger => _adpLogger;

        /// <summary>
        /// Logger for platform specific data.
        /// </summary>
        public IOperatingSystemLogger OperatingSystemLogger => _windowsEventLog;
  
        /// <summary>
        /// Logs incoming and outgoing requests.
        /// </summary>
        public IRequestLogger RequestLogger => _requestLogger;

        public void Dispose()
        {
            _requestLogger.Dispose();
        }
    }
}

/*
 * Wraps the service proxy for callers. ExecuteMethod hands an action a
 * FileSystemMonitorServiceClient that is created on first use and recreated after it faults, and
 * it adds the current process id as a header to the calls. When a Windows service host is
 * required, the constructor builds a WindowsServiceMonitor and forwards its status changes; if
 * creating the monitor fails, the error is kept and rethrown later. IsServiceAvailable waits for
 * that service and then pings through ExecuteMethod, and CreateFsmServiceException gathers
 * diagnostics when the service is not running.
 */
using System;
using FileSystemMonitor.Service.Sdk.Exceptions;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using FileSystemMonitor.Service.Sdk.Internal;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Diagnostics;

namespace FileSystemMonitor.Service.Sdk
{
    public class FsmClient : IDisposable
    {
        private FileSystemMonitorServiceClient m_fsmServiceProxy;
        private readonly IFileSystemMonitorServiceCallback m_callback;
        private readonly FileSystemMonitorService.ServiceConfiguration m_serviceConfiguration;
        private readonly WindowsServiceMonitor m_wsMonitor;
        private readonly Exception m_wsMonitorCreateEx;

        public FsmClient(FileSystemMonitorService.ServiceConfiguration serviceConfiguration, FileSystemMonitorServiceEventsBase baseEventsInstance, bool requireWindowsServiceHost, string windowsServiceHostInternalName)
        {
            if (baseEventsInstance == null)
            {
                throw new ArgumentNullException("baseEventsInstance");
            }

            // The callback comes from the events instance so service callbacks reach its
            // FileSystemObjectEvent override; the same callback is reused whenever the proxy is
            // recreated.
            m_callback = baseEventsInstance.Callback;

            m_serviceConfiguration = serviceConfiguration ?? throw new ArgumentNullException("serviceConfiguration");

            // Without a required host no monitor exists, and IsServiceAvailable then returns false
            // without pinging.
            if (requireWindowsServiceHost)
            {
                try
                {
                    m_wsMonitor = WindowsServiceMonitor.Create(windowsServiceHostInternalName);
                    m_wsMonitor.StatusChanged += (object s, ServiceControllerStatusEventArgs newStatus) =>
                    {
                        if (FileSystemMonitorServiceStatusChanged != null)
                        {
                            // The cast maps ServiceControllerStatus to
                            // FileSystemMonitorServiceStatus by underlying numeric value; this
                            // handler runs on the monitor's timer thread.
                            FileSystemMonitorServiceStatusChanged(this, new FileSystemMonitorServiceStatusEventArgs((FileSystemMonitorServiceStatus)newStatus.Status));
                        }
                    };
                }
                catch (Exception ex)
                {
                    // Kept instead of thrown so construction still succeeds; IsServiceAvailable
                    // rethrows it, or returns false when throwOnError is false.
                    m_wsMonitorCreateEx = ex;
                }
            }
        }

        /// <summary>
        /// Optional path of a key=value log file that CreateFsmServiceException copies into the
        /// exception's status properties.
        /// </summary>
        public string LastInfoLogFile { get; set; }

        public event EventHandler<FileSystemMonitorServiceStatusEventArgs> FileSystemMonitorServiceStatusChanged;

        /// <summary>
        /// Returns true only when the monitor reports the service Running within the timeouts and a
        /// Ping then succeeds; any exception on the way is rethrown if throwOnError is true,
        /// otherwise the result is false.
        /// </summary>
        public bool IsServiceAvailable(bool throwOnError, int msTimeoutIfServiceNotStarting, int msTimeoutIfServiceIsStarting)
        {
            var isServiceAvailable = false;

            try
            {
                if (m_wsMonitorCreateEx != null)
                {
                    throw m_wsMonitorCreateEx;
                }
                else if (m_wsMonitor != null)
                {
                    var isRunningResult = m_wsMonitor.IsRunning(msTimeoutIfServiceNotStarting, msTimeoutIfServiceIsStarting);

                    if (isRunningResult !=
                        WindowsServiceMonitor.IsRunningResult.Success)
                    {
                        throw CreateFsmServiceException(isRunningResult, m_wsMonitor.StartMode);
                    }
                    isServiceAvailable = true;
                }

                if (isServiceAvailable)
                {
                    // Reset so that true comes back only if the Ping below completes without
                    // throwing.
                    isServiceAvailable = false;
                    // test the service is really running - for some reason we've seen that, on several machines, 
                    // the service object gets into a state where invoking methods fails with EndpointNotFoundException,
                    // and recreating a new service object seems to fix the problem

                    ExecuteMethod((FileSystemMonitorServiceClient FSMService) =>
                        {
                            FSMService.Ping();
                            isServiceAvailable = true;
                        });
                }
            }
            catch
            {
                if (throwOnError)
                {
                    throw;
                }
            }
            return isServiceAvailable;
        }

        public string GetEndpointAddress()
        {
            return FileSystemMonitorServiceClient.GetEndpointAddress(m_serviceConfiguration);
        }

        /// <summary>
        /// Runs the action once more if it throws FaultException; an exception of another kind, or
        /// any exception from the second try, propagates to the caller.
        /// </summary>
        public void ExecuteMethod(Action<FileSystemMonitorServiceClient> executeMethodAction)
        {
            try
            {
                _ExecuteMethod(executeMethodAction);
            }
            catch (FaultException)
            {
                _ExecuteMethod(executeMethodAction);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the proxy, or aborts it when closing fails or it is faulted, through
        /// FileSystemMonitorServiceClient.Dispose; because the field becomes null, a later
        /// ExecuteMethod would create a new proxy.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_fsmServiceProxy != null)
                {
                    m_fsmServiceProxy.Dispose();
                    m_fsmServiceProxy = null;
                }
            }
        }

        /// <summary>
        /// Refuses Success because there is nothing to report; ServiceStartNotAttempted maps to
        /// ServiceNotFound and any other failure maps to ServiceNotStarting.
        /// </summary>
        internal FileSystemMonitorServiceNotRunningException CreateFsmServiceException(
            WindowsServiceMonitor.IsRunningResult isRunningResult,
            System.ServiceProcess.ServiceStartMode startMode)
        {
            if (isRunningResult == WindowsServiceMonitor.IsRunningResult.Success)
            {
                throw new ArgumentException("Service not running exceptions are not for IsRunningResult=Success", "isRunningResult");
            }

            var detectionType = isRunningResult == WindowsServiceMonitor.IsRunningResult.ServiceStartNotAttempted ?
                FileSystemMonitorServiceNotRunningException.DectectionType.ServiceNotFound :
                FileSystemMonitorServiceNotRunningException.DectectionType.ServiceNotStarting;

            // Stays -1 when the FSM_WindowsService folder beside this assembly is missing or
            // listing it throws IOException; otherwise it is the count of files directly in that
            // folder.
            var iFsmProcCount = -1;
            var fsmProcPath = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Directory.FullName;

            fsmProcPath = Path.Combine(fsmProcPath, "FSM_WindowsService");
            if (Directory.Exists(fsmProcPath))
            {
                try
                {
                    iFsmProcCount = Directory.GetFiles(fsmProcPath).Length;
                }
                catch (IOException)
                {
                    // ignore - not important enough to throw exception
                }
            }

            var ex = new FileSystemMonitorServiceNotRunningException(
                startMode,
                detectionType,
                iFsmProcCount,
                "Autodesk File System Monitor Service is not running (" + isRunningResult.ToString() +
                ").");

            if (!string.IsNullOrWhiteSpace(LastInfoLogFile))
            {
                var bFsmLogFileExists = File.Exists(LastInfoLogFile);
                ex.AddFsmStatusProperty("LastFsmShutdownLogExists", bFsmLogFileExists.ToString());
                if (bFsmLogFileExists)
                {
                    string sErrorReadingFsmLogFile = null;
                    string[] fsmLogLines = null;

                    try
                    {
                        fsmLogLines = File.ReadAllLines(LastInfoLogFile);
                    }
                    catch (IOException e)
                    {
                        sErrorReadingFsmLogFile = e.Message;
                    }

                    // Added whenever the log file exists, with an empty value when reading
                    // succeeded.
                    ex.AddFsmStatusProperty("ErrorReadingFsmLogFile", sErrorReadingFsmLogFile ?? string.Empty);

                    if (fsmLogLines != null)
                    {
                        foreach (string line in fsmLogLines)
                        {
                            // Splits at the first '=': "Reason=Exit=2" gives key "Reason" and
                            // value "Exit=2", "Mode=" gives an empty value, and lines with no '='
                            // or a leading '=' are skipped.
                            var iSep = line.IndexOf('=');
                            if (iSep > 0)
                            {
                                var sKey = line.Substring(0, iSep);
                                var sVal = string.Empty;
                                if (iSep < line.Length - 1)
                                {
                                    sVal = line.Substring(iSep + 1);
                                }

                                ex.AddFsmStatusProperty(sKey, sVal);
                            }
                        }
                    }
                }
            }

            return ex;
        }

        /// <summary>
        /// Creates the proxy on first use or replaces a faulted one; a proxy in any other state is
        /// reused as is.
        /// </summary>
        private void _ExecuteMethod(Action<FileSystemMonitorServiceClient> executeMethodAction)
        {
            if (m_fsmServiceProxy == null ||
                m_fsmServiceProxy.State == CommunicationState.Faulted)
            {
                //recreate the client
                if (m_fsmServiceProxy != null)
                {
                    m_fsmServiceProxy.Abort();
                    m_fsmServiceProxy.Close();
                }

                // provide constructor parameters
                m_fsmServiceProxy = FileSystemMonitorServiceClient.CreateInstance(m_serviceConfiguration, m_callback);
            }


            // The scope ties the header to calls the action starts before the scope is disposed;
            // the header is added once per ExecuteMethod call.
            using (new OperationContextScope(m_fsmServiceProxy.InnerChannel))
            {
                // add the process id to the messages
                MessageHeader<int> content = new MessageHeader<int>(System.Diagnostics.Process.GetCurrentProcess().Id);
                MessageHeader header = content.GetUntypedHeader("ProcId", FileSystemMonitorServiceClient.Namespace);

                // this operation context scope works by adding to the outgoing message headers the
                // process id
                OperationContext.Current.OutgoingMessageHeaders.Add(header);

                // execute the wrapped action
                executeMethodAction(m_fsmServiceProxy);
            }
        }
    }
}

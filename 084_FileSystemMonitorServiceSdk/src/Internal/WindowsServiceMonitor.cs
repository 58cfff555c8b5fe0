/*
 * Watches one Windows service two ways. A one-shot timer rechecks it every 500 ms and raises
 * StatusChanged when the status differs from the last one seen. IsRunning blocks its caller,
 * polling every 250 ms until the service runs or a timeout passes. Status and StartMode start from
 * construction-time reads and are then updated by the timer thread.
 */
using System;
using System.Threading;
using System.ServiceProcess;
using System.ComponentModel;

namespace FileSystemMonitor.Service.Sdk.Internal
{
    public class WindowsServiceMonitor : IDisposable
    {
        Timer _timer;
        /// <summary>
        /// The timer has an infinite period and is rescheduled after each check, so checks never
        /// overlap even when one takes longer than 500 ms.
        /// </summary>
        const int _pollInternalMSecs = 500;

        internal WindowsServiceMonitor(IServiceController service)
        {
            this.Service = service;
            this.Status = service.Status;
            this.StartMode = service.StartType;
            _timer = new Timer(_CheckServiceStatus, null, _pollInternalMSecs, Timeout.Infinite);
        }

        IServiceController Service { get; }

        /// <summary>
        /// Matches the name against all installed services ignoring case; an unknown name throws
        /// ArgumentException, which FsmClient keeps and rethrows from IsServiceAvailable.
        /// </summary>
        public static WindowsServiceMonitor Create(string serviceName)
        {
            var service = Array.Find(ServiceController.GetServices(), 
                s => s.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase));
            if (service == null)
            {
                throw new ArgumentException("Windows Service " + serviceName + " does not exist.");
            }
            return new WindowsServiceMonitor(new ServiceControllerWrapper(service));
        }

        public enum IsRunningResult
        {
            Success, ServiceStartNotAttempted, ServiceStartNotCompleted
        }

        /// <summary>
        /// With 2000 ms not-starting and 30000 ms starting timeouts, a service that stays Stopped
        /// returns ServiceStartNotAttempted after about 2 s; one that turns StartPending at 1 s
        /// restarts the clock then and gets about 30 s more.
        /// </summary>
        IsRunningResult IsRunningWithWait(TimeSpan timeoutIfServiceNotStarting, TimeSpan timeoutIfServiceIsStarting)
        {
            var start_time = DateTime.UtcNow;
            var service_start_pending = false;

            while (true)
            {
                Service.Refresh();
                var status = Service.Status;

                if (status == ServiceControllerStatus.Running)
                {
                    return IsRunningResult.Success;
                }
                bool isStartPending = (status == ServiceControllerStatus.StartPending || status == ServiceControllerStatus.ContinuePending);
                if (isStartPending)
                {
                    // Only the first pending status resets the clock, so repeated StartPending
                    // polls do not extend the wait.
                    if (!service_start_pending)
                    {
                        // save for detecting teh timeout
                        start_time = DateTime.UtcNow;
                    }
                    service_start_pending = true;
                }

                // select the timeout to use		
                var timeout = isStartPending ? timeoutIfServiceIsStarting : timeoutIfServiceNotStarting;

                // check timeout
                var elapsed = DateTime.UtcNow - start_time;
                // Once a pending state was seen, a later non-pending status switches back to the
                // short timeout, still measured from the pending start, and a timeout then reports
                // ServiceStartNotCompleted.
                if (elapsed > timeout)
                {
                    if (!service_start_pending)
                    {
                        return IsRunningResult.ServiceStartNotAttempted;
                    }
                    else
                    {
                        return IsRunningResult.ServiceStartNotCompleted;
                    }
                }

                Thread.Sleep(250);
            }
        }

        public IsRunningResult IsRunning(int msTimeoutIfServiceNotStarting, int msTimeoutIfServiceIsStarting)
        {
            var timeoutIfServiceNotStarting = TimeSpan.FromMilliseconds(msTimeoutIfServiceNotStarting);
            var timeoutIfServiceIsStarting = TimeSpan.FromMilliseconds(msTimeoutIfServiceIsStarting);

            return this.IsRunningWithWait(timeoutIfServiceNotStarting, timeoutIfServiceIsStarting);
        }

        public ServiceControllerStatus Status { get; private set; }

        public event EventHandler<ServiceControllerStatusEventArgs> StatusChanged;

        public ServiceStartMode StartMode { get; private set; }

        /// <summary>
        /// Runs on a thread-pool thread, so StatusChanged handlers run there and not on the thread
        /// that created the monitor.
        /// </summary>
        void _CheckServiceStatus(object state)
        {
            if (_timer == null)
            {
                return;
            }

            Service.Refresh();
            try
            {
                var status = TryGetServiceStatusAndUpdateStartType();

                if (status != this.Status)
                {
                    this.Status = status;

                    if (StatusChanged != null)
                    {
                        StatusChanged(this, new ServiceControllerStatusEventArgs(this.Status));
                    }
                }
            }
            finally
            {
                // schedule the next check
                var timer = _timer;
                if (timer != null)
                {
                    try
                    {
                        timer.Change(_pollInternalMSecs, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Dispose ran concurrently; polling has stopped.
                    }
                }
            }
        }

        /// <summary>
        /// An InvalidOperationException or Win32Exception from either read is reported as Stopped,
        /// which raises StatusChanged if the last status differed.
        /// </summary>
        internal ServiceControllerStatus TryGetServiceStatusAndUpdateStartType()
        {
            try
            {
                StartMode = Service.StartType;
                return Service.Status;
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is Win32Exception)
            {
                return ServiceControllerStatus.Stopped;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_timer != null)
                {
                    // Setting the field to null afterwards lets a check still in progress skip its
                    // reschedule.
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }
    }
}

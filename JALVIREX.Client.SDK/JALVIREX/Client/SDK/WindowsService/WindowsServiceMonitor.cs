using System;
using System.ServiceProcess;

namespace JALVIREX.Client.SDK.WindowsService
{
    /// <summary>Tells whether the Windows service that hosts the file operations is running.</summary>
    public class WindowsServiceMonitor : IDisposable
    {
        private ServiceController m_Service;

        private WindowsServiceMonitor(ServiceController service)
        {
            m_Service = service;
        }

        public static WindowsServiceMonitor Create(string serviceName)
        {
            return new WindowsServiceMonitor(new ServiceController(serviceName));
        }

        /// <summary>
        /// True when the service runs; with a timeout, waits up to that many milliseconds for it to reach
        /// the running state. A service that is not installed is not running.
        /// </summary>
        public bool IsRunning(int timeoutMilliseconds = 0)
        {
            if (m_Service == null)
            {
                return false;
            }

            try
            {
                m_Service.Refresh();
                if (timeoutMilliseconds > 0 && m_Service.Status != ServiceControllerStatus.Running)
                {
                    m_Service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeoutMilliseconds));
                }

                return m_Service.Status == ServiceControllerStatus.Running;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            m_Service?.Dispose();
            m_Service = null;
        }
    }
}

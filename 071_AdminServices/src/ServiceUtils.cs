/*
 * Queries and changes Windows service state through ServiceController. SetServiceStatus sends
 * Start only from Stopped and Stop only from Running, and it does not wait for the change to
 * finish. WaitForServicesToRun polls the automatic-start services once per second through
 * GetRunningServices until all are running or the wait runs out. It returns the names still
 * needing action: the non-automatic services plus any automatic ones not yet running.
 * ServiceAction selects the operation the caller wants.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;

namespace AdminServices
{
    /// <summary>
    /// query and change the state of Windows services
    /// </summary>
    sealed class ServiceUtils
    {
        public static void SetServiceStatus(string serviceName, ServiceUtils.ServiceAction action, double waitMsecsOnStopForRestart = 30000d)
        {
            System.Diagnostics.Trace.WriteLine("SetServiceStatus Name: " + serviceName + " Action: " + action.ToString());
            using (ServiceController sc = new ServiceController(serviceName))
            {
                // do we need to refresh service state first?
                sc.Refresh();

                if (action == ServiceAction.Start)
                {
                    // Other states, such as StartPending or Paused, are left as they are, so a
                    // service that is already starting gets no second Start.
                    if (sc.Status == ServiceControllerStatus.Stopped)
                    {
                        sc.Start();
                    }
                }
                else if (action == ServiceAction.Stop)
                {
                    // Only Running services are stopped; a StartPending service is passed over
                    // here.
                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        sc.Stop();
                    }
                }
            } // using
        } // SetServiceStatus

        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            using (ServiceController sc = new ServiceController(serviceName))
            {
                // A new controller is made on each call, so two calls in a row can return
                // different states while a service is changing.
                return sc.Status;
            }
        }

        public static List<string> WaitForServicesToRun(List<string> servicesToStart, TimeSpan wait)
        {
            List<string> servicesNotWaitingFor = new List<string>();
            List<ServiceController> servicesWithNormalStartup = new List<ServiceController>();

            foreach (string sName in servicesToStart)
            {
                ServiceController sController = new ServiceController(sName);
                // Manual or disabled services are not waited on; they go straight into the
                // returned list for the caller to start.
                if (sController.StartType == ServiceStartMode.Automatic)
                {
                    servicesWithNormalStartup.Add(new ServiceController(sName));
                }
                else
                {
                    servicesNotWaitingFor.Add(sName);
                }
            }

            if (servicesWithNormalStartup.Count <= 0)
            {
                return servicesNotWaitingFor;
            }

            DateTime utc = DateTime.UtcNow;

            while (true)
            {
                List<ServiceController> runningServices = GetRunningServices(servicesWithNormalStartup);
                foreach (ServiceController runningService in runningServices)
                {
                    servicesWithNormalStartup.Remove(runningService);
                }

                // The timeout is tested after each poll, so a zero wait still gives one check.
                // With a 3000 ms wait, checks come at about 0, 1, 2 and 3 seconds, and the loop
                // ends at the first check past 3 seconds.
                if (servicesWithNormalStartup.Count <= 0 || (DateTime.UtcNow - utc) > wait)
                {
                    break;
                }
                Thread.Sleep(1000);
            } // waiting

            foreach (ServiceController sController in servicesWithNormalStartup)
            {
                servicesNotWaitingFor.Add(sController.ServiceName);
            }


            return servicesNotWaitingFor;
        } // wait for services to run

        public static List<ServiceController> GetRunningServices(List<ServiceController> servicesToStart)
        {
            List<ServiceController> runningServices = new List<ServiceController>();
            foreach (ServiceController svcontroller in servicesToStart)
            {
                // ServiceController caches Status, so without Refresh this loop would keep seeing
                // the first state it read.
                svcontroller.Refresh();
                if (svcontroller.Status == ServiceControllerStatus.Running)
                {
                    runningServices.Add(svcontroller);
                }
            }

            return runningServices;
        } // GetRunningServices

        public enum ServiceAction
        {
            Stop = 0,
            Start = 1,
        }
    }
} // namespace

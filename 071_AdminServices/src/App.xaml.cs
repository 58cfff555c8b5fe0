using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Windows;

namespace AdminServices
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const int MIN_EXIT_CODE = -1;
        private const int MAX_EXIT_CODE = 1;
        private const int MINUS_ONE_EXIT_CODE = -1;
        private const int CANCELLED_EXIT_CODE = 3;
        private const int ERROR_CANCELLED = 1223;

        [STAThread]
        public static void Main()
        {
            // Exit codes: -2 bad arguments, -1 error, 0 nothing to change, 1 states changed by an
            // admin process, 2 user declined, 3 elevation prompt refused, 4 user not in the admin
            // group.
            Environment.ExitCode = 0; // assume success

            // Any unhandled exception on a non-UI thread still leaves -1 as the exit code.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException1;

            // for starting at least one service
            // if exists after first request, then do the second request and set service status

            App.CmdLineArgData cmdLineArgData = GetServicesWithActionsFromCommandLineArg();
            // Null means Host or Action was missing or unparseable. Services may still be empty,
            // which falls through with exit code 0.
            if (cmdLineArgData == null)
            {
                Environment.ExitCode = -2;   // did not get a required cmd line arg (action and host process display name)
                return;
            }

            // remove those services if the action is different than their state.
            List<string> serviceNames = cmdLineArgData.ServiceNames;
            if (cmdLineArgData.ServiceNames.Count > 0)
            {
                // Services already in the requested state are dropped first, so only real changes
                // reach the wait, the prompt and the elevation.
                serviceNames = GetServicesWithActionsToChange(cmdLineArgData.Action, serviceNames);

                if(cmdLineArgData.Action == ServiceUtils.ServiceAction.Start)
                {
                    // Only Start waits, because automatic-start services may still be coming up on
                    // their own. What comes back is the manual ones plus any automatic ones still
                    // not running after StartWait.
                    serviceNames = ServiceUtils.WaitForServicesToRun(serviceNames, cmdLineArgData.StartWait);
                }

                // An empty list here means every service already matches, so the exit code stays 0
                // and no dialog is shown.
                if (serviceNames.Count > 0)
                {
                    // An elevated process changes the states directly. This is also the path the
                    // relaunched child takes.
                    if (Autodesk.Common.Windows.Security.Uac.IsRunningAsAdmin())
                    {
                        // we have admin privileges
                        // setServiceStatus for all required: change the state for each required service
                        Parallel.ForEach(serviceNames, sName => ServiceUtils.SetServiceStatus(sName, cmdLineArgData.Action));
                        // This is set once all SetServiceStatus calls have returned. An exception
                        // in one of them comes out of Parallel.ForEach as an AggregateException
                        // instead.
                        Environment.ExitCode = 1;
                        return; // no error
                    }
                    else
                    {
                        // OK to call dialog here
                        // ask the user if they are OK if this process calls to change the service state

                        string message = string.Empty;
                        // Only Start and Stop exist in the enum, so message is never left empty
                        // for a parsed action.
                        if (cmdLineArgData.Action == ServiceUtils.ServiceAction.Start)
                        {
                            message = string.Format(AdminServices.Properties.Resources.StartWindowsServices, cmdLineArgData.HostProcessDisplayName);
                        }
                        else if (cmdLineArgData.Action == ServiceUtils.ServiceAction.Stop)
                        {
                            message = AdminServices.Properties.Resources.StopWindowsServices;
                        }

                        // A closed window gives false and a null result is treated the same, so
                        // anything but the start button counts as a refusal.
                        bool okToChangeServiceState = false;
                        StartRequiredWindowsServices srs = new StartRequiredWindowsServices(cmdLineArgData.HostProcessDisplayName, message, false);
                        bool? dialogResult = srs.ShowDialog();
                        if (dialogResult.HasValue && dialogResult.Value == true)
                        {
                            // prior to 2022, we had this extra flow so we could decide to show the message box
                            // now we just show the modal dialog...
                            okToChangeServiceState = true;
                        }

                        // if the dialog result was false then exit
                        if (okToChangeServiceState == false)
                        {
                            Environment.ExitCode = 2;    // user cancelled
                            return;
                        }

                        // find the services that still need to have their state changed because we may have started them
                        serviceNames = GetServicesWithActionsToChange(cmdLineArgData.Action, serviceNames);
                        if (serviceNames.Count > 0)
                        {
                            // if not a local admin, and we are trying to restart a service, suggest to contact IT admin
                            if (Autodesk.Common.Windows.Security.Uac.IsUserInAdminGroup() == false)
                            {
                                // {0} is filled with the localized Start or Stop verb.
                                string onlyAdmin = string.Format(AdminServices.Properties.Resources.NeedAdminAccess, cmdLineArgData.Action == ServiceUtils.ServiceAction.Start ? AdminServices.Properties.Resources.Start : AdminServices.Properties.Resources.Stop);
                                StartRequiredWindowsServices srs2 = new StartRequiredWindowsServices(cmdLineArgData.HostProcessDisplayName, onlyAdmin, true);
                                srs2.ShowDialog();

                                // Elevation would fail anyway for a user outside the admin group,
                                // so they get the exit-only dialog and no UAC prompt.
                                Environment.ExitCode = 4;   // user needs to be in local admin group (current user not in local admin prior to this process running, trying to stop service
                                return;
                            }

                            // need to elevate to the all necessary (remaining) required privilieges
                            // Launch itself as administrator
                            ProcessStartInfo proc = new ProcessStartInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                            // StartWait is left out so the elevated copy does not wait a second
                            // time. The child parses the same Host, Services and Action arguments.
                            proc.Arguments = cmdLineArgData.OrigCmdLineArgsNoStartWait;  // we already waited if service needed to be started

                            // The "runas" verb makes Windows show the UAC prompt. It requires
                            // UseShellExecute, which is the default in .NET Framework.
                            proc.Verb = "runas";
                            try
                            {
                                Process p = Process.Start(proc);
                                // Blocks until the elevated copy exits, so the caller sees the
                                // final result in this process's exit code.
                                p.WaitForExit();
                                // the elevated child process may have crashed and give us a large int.
                                int childProcessExitCode = p.ExitCode;
                                // Only -1, 0 and 1 pass through. Any other child code, including
                                // 2, 3 and 4, becomes -1.
                                if (childProcessExitCode < MIN_EXIT_CODE || childProcessExitCode > MAX_EXIT_CODE)
                                {
                                    childProcessExitCode = MINUS_ONE_EXIT_CODE;
                                }
                                Environment.ExitCode = childProcessExitCode;
                            }
                            catch (Win32Exception ex)
                            {
                                Environment.ExitCode = MINUS_ONE_EXIT_CODE;   // error
                                Trace.WriteLine(ex.ToString());
                                // 1223 is the Win32 ERROR_CANCELLED code, raised when the user
                                // declines the UAC prompt.
                                if (ex.NativeErrorCode == ERROR_CANCELLED)
                                {
                                    Environment.ExitCode = CANCELLED_EXIT_CODE;    // user canceled
                                }
                                return;
                            } // catch
                        } // serviceNames need to change
                    } // not admin 
                } // serviceNames.Count greater than 0
            } // we got data from the cmd line args
        } // Main
        private static void CurrentDomain_UnhandledException1(object sender, UnhandledExceptionEventArgs e)
        {
            Environment.ExitCode = -1;   // error
        }
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Environment.ExitCode = -1;   // error
            // Handled keeps the WPF dispatcher from ending the process on the exception. Only the
            // exit code records the error.
            e.Handled = true;
        }

        /// <summary>
        /// Parsed command-line values. OrigCmdLineArgsNoStartWait is what the elevated copy
        /// receives.
        /// </summary>
        internal class CmdLineArgData
        {
            public CmdLineArgData(string hostProcessDisplayName, ServiceUtils.ServiceAction action, List<string> services, TimeSpan startWait, string origCmdLineArgs, string origCmdLineArgsNoStartWait)
            {
                HostProcessDisplayName = hostProcessDisplayName;
                Action = action;
                ServiceNames = services;
                StartWait = startWait;

                OrigCmdLineArgs = origCmdLineArgs;
                OrigCmdLineArgsNoStartWait = origCmdLineArgsNoStartWait;
            }

            public string HostProcessDisplayName { get; set; }
            public ServiceUtils.ServiceAction Action { get; set; } // enum start, stop
            public List<string> ServiceNames { get; set; }
            public TimeSpan StartWait { get; set; }
            public string OrigCmdLineArgs { get; set; }
            public string OrigCmdLineArgsNoStartWait { get; set; }
        }

        /// <summary>
        /// Arguments take the form Key:value, with case-insensitive keys Host, Services, Action and
        /// the optional StartWait. Unknown arguments are ignored. If a key repeats, the last valid
        /// value wins, except Services, which are merged.
        /// </summary>
        private static CmdLineArgData GetServicesWithActionsFromCommandLineArg()
        {
            string hostProcessDisplayName = string.Empty;
            ServiceUtils.ServiceAction? action = null;
            List<string> serviceNames = new List<string>();
            TimeSpan startWait = TimeSpan.FromMilliseconds(0d);
            string origCmdLineArgs = string.Empty;
            string origCmdLineArgsNoStartWait = string.Empty;

            string[] args = Environment.GetCommandLineArgs();
            if (args != null && args.Length > 1)
            {
                string argHostKey = "Host:";
                string argServicesKey = "Services:";
                string argActionKey = "Action:";
                string argStartWaitKey = "StartWait:"; // optional

                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    if (i > 0)
                    {
                        // args[0] is the executable path, so it is skipped. Each kept argument
                        // gets a trailing space, and arguments that contained spaces are not
                        // re-quoted.
                        origCmdLineArgs += arg + " ";
                    }

                    if (arg.StartsWith(argHostKey, StringComparison.OrdinalIgnoreCase))
                    {
                        origCmdLineArgsNoStartWait += arg + " ";
                        string hostArg = arg.Substring(argHostKey.Length);
                        if (string.IsNullOrWhiteSpace(hostArg) == false)
                        {
                            hostProcessDisplayName = hostArg;
                        }
                    }
                    else if (arg.StartsWith(argServicesKey, StringComparison.OrdinalIgnoreCase))
                    {
                        origCmdLineArgsNoStartWait += arg + " ";
                        string servicesArg = arg.Substring(argServicesKey.Length);
                        if (string.IsNullOrWhiteSpace(servicesArg) == false)
                        {
                            // Services are separated by semicolons. For example,
                            // "Services:a;'b';a;" gives [a, b]: quotes are trimmed, blanks are
                            // skipped, and duplicates are dropped ignoring case.
                            string[] srvcs = servicesArg.Split(';');
                            if (srvcs.Length >= 1)
                            {
                                // could have the same required service listed twice
                                foreach (string s in srvcs)
                                {
                                    if (string.IsNullOrWhiteSpace(s) == false)
                                    {
                                        string srvc = s.Trim('\"', '\'');
                                        if (string.IsNullOrWhiteSpace(srvc) == false)
                                        {
                                            if (serviceNames.Contains(srvc, StringComparer.OrdinalIgnoreCase) == false)
                                            {
                                                serviceNames.Add(srvc);
                                            }
                                        }
                                    } // string.empty check
                                } // foreach
                            } // at least one  
                        } // services arg delim by ;
                    }
                    else if (arg.StartsWith(argActionKey, StringComparison.OrdinalIgnoreCase))
                    {
                        origCmdLineArgsNoStartWait += arg + " ";
                        string actionArg = arg.Substring(argActionKey.Length);
                        if (string.IsNullOrWhiteSpace(actionArg) == false)
                        {
                            // Names parse ignoring case. Numeric text such as "1" also parses
                            // through Enum.TryParse.
                            if (Enum.TryParse(actionArg, true, out ServiceUtils.ServiceAction cmdLineAction))
                            {
                                action = cmdLineAction;
                            }
                        }
                    }
                    else if (arg.StartsWith(argStartWaitKey, StringComparison.OrdinalIgnoreCase))
                    {
                        string waitArg = arg.Substring(argStartWaitKey.Length);
                        if (string.IsNullOrWhiteSpace(waitArg) == false)
                        {
                            // The value is in milliseconds and parsed with the current culture.
                            // Negative or invalid values leave the wait at 0.
                            if (double.TryParse(waitArg, out double waitMilliseconds))
                            {
                                if (waitMilliseconds >= 0d)
                                {
                                    startWait = TimeSpan.FromMilliseconds(waitMilliseconds);
                                }
                            }
                        }
                    }
                } // for each cmd line arg
            }

            CmdLineArgData cmdLineArgData = null;
            // Both Host and a valid Action are required, otherwise null is returned.
            if (string.IsNullOrWhiteSpace(hostProcessDisplayName) == false && action.HasValue)
            {
                cmdLineArgData = new CmdLineArgData(hostProcessDisplayName, action.Value, serviceNames, startWait, origCmdLineArgs, origCmdLineArgsNoStartWait);
            }

            return cmdLineArgData;
        } // get services with actions from cmd line arg

        private static List<string> GetServicesWithActionsToChange(ServiceUtils.ServiceAction action, List<string> serviceNames)
        {
            List<string> servicesWithActions = new List<string>();
            foreach (string serviceName in serviceNames)
            {
                // A Start request skips services that are Running or StartPending. Every other
                // state, including StopPending and Paused, is kept.
                if (action == ServiceUtils.ServiceAction.Start)
                {
                    // we need to start the service if not running
                    if (ServiceUtils.GetServiceStatus(serviceName) != System.ServiceProcess.ServiceControllerStatus.Running &&
                        ServiceUtils.GetServiceStatus(serviceName) != System.ServiceProcess.ServiceControllerStatus.StartPending)
                    {
                        servicesWithActions.Add(serviceName);
                    }
                }
                else if (action == ServiceUtils.ServiceAction.Stop)
                {
                    // may be stop running or pending start?
                    if (ServiceUtils.GetServiceStatus(serviceName) == System.ServiceProcess.ServiceControllerStatus.Running ||
                        ServiceUtils.GetServiceStatus(serviceName) == System.ServiceProcess.ServiceControllerStatus.StartPending)
                    {
                        servicesWithActions.Add(serviceName);
                    }
                }
            }
            return servicesWithActions;
        }

        private static System.Windows.Forms.DialogResult Show(string message, string title, System.Windows.Forms.MessageBoxButtons buttons)
        {
            // a tiny off-screen owner form keeps the message box in front
            System.Windows.Forms.Form owner = new System.Windows.Forms.Form();
            // The owner form is placed at virtualScreen.Bottom + 10 for X and Right + 10 for Y.
            owner.Icon = AdminServices.Properties.Resources.JALRANIX;
            owner.Size = new System.Drawing.Size(1, 1);
            owner.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            System.Drawing.Rectangle virtualScreen = System.Windows.Forms.SystemInformation.VirtualScreen;
            owner.Location = new System.Drawing.Point(virtualScreen.Bottom + 10, virtualScreen.Right + 10);
            owner.Show();
            owner.Focus();
            owner.BringToFront();
            owner.TopMost = true;
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(owner, message, title, buttons, System.Windows.Forms.MessageBoxIcon.Question);
            owner.Dispose();
            return result;
        }
    } // class
} // namespace

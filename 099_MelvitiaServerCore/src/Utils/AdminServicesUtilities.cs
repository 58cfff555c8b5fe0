/*
 * Starts the Windows services a host application depends on by launching AdminServices.exe from
 * this assembly's folder with a quoted, semicolon-separated service list, then waits for it and
 * maps its exit code onto StatusType. The outcome, plus any error text, comes back as a
 * StartDependentWindowsServicesResult. Wait times come from ConfigurationSettings. An extra
 * StartWait argument is passed only for auto-started hosts. A response wait of zero waits without
 * limit, and a helper that times out is killed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

using Melvitia.Server.Core.Utils;

using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Server.Core.Utils
{

    internal static class AdminServicesUtilities
    {

        /// <summary>
        /// Immutable outcome of one StartDependentWindowsServices call; Cancelled is derived from
        /// Status rather than stored.
        /// </summary>
        public class StartDependentWindowsServicesResult
        {
            public StartDependentWindowsServicesResult(StatusType status, string errorMessage)
            {
                this.Status = status;
                this.ErrorMessage = errorMessage;
            }

            public StatusType Status { get; private set; }
            public string ErrorMessage { get; private set; } 
            /// <summary>
            /// True for both the UAC and the non-UAC cancellation codes, so callers need not test
            /// the two separately.
            /// </summary>
            public bool Cancelled { get { return this.Status == StatusType.CancelledNonUac || this.Status == StatusType.CancelledUac; } }
        }

        /// <summary>
        /// Run AdminServices.exe to handle starting windows services that host depends do if necessary.
        /// </summary>
        /// <param name="coreLogger"></param>
        /// <param name="hostApplication"></param>
        /// <param name="windowServiceNames">List of window service names (upper or lower cased)</param>
        public static StartDependentWindowsServicesResult StartDependentWindowsServices(ICoreLogger coreLogger, Server.Core.IHostApplication hostApplication, List<string> windowServiceNames)
        {
            // A null or empty list means there is nothing to start, so no process is launched.
            if (windowServiceNames == null || windowServiceNames.Count == 0)
            {
                return new StartDependentWindowsServicesResult(StatusType.NoActionRequired, string.Empty);
            }

            StringBuilder builder = new StringBuilder();
            foreach (string serviceName in windowServiceNames)
            {
                if (!string.IsNullOrWhiteSpace(serviceName))
                {
                    // Quotes inside a name are stripped so they cannot break the quoting. For
                    // example, Svc A, b"c and a blank entry build "Svc A";"bc"; with the blank
                    // skipped, and the trim below removes the last semicolon.
                    builder.Append($"\"{serviceName.Replace("\"", string.Empty)}\";");
                }
            }

            var services = builder.ToString();
            services = services.TrimEnd(';');
            // Every entry was blank, so again nothing is launched.
            if (string.IsNullOrWhiteSpace(services))
            {
                return new StartDependentWindowsServicesResult(StatusType.NoActionRequired, string.Empty);
            }

            var status = StatusType.Unknown;
            var errorMessage = string.Empty;

            var adminServicesExecutablePath = Path.Combine(
                                                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                                    "AdminServices.exe");

            // Example: product name Demo with the services above gives Host:"Demo" Services:"Svc
            // A";"bc" Action:Start. A null host or product name formats as Host:"".
            var args = string.Format(CultureInfo.CurrentCulture, "Host:\"{0}\" Services:{1} Action:Start", 
                hostApplication?.VersionInfo?.ProductName?.Replace("\"", string.Empty),
                services);

            if (hostApplication?.StartType == Server.Core.StartType.Auto)
            {
                // Invariant culture keeps the number free of group separators, so a wait of
                // 00:01:30 is passed as StartWait:90000.
                string autoStartWaitMS = ConfigurationSettings.StartDependentWindowsServices_AutoStartWait.TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
                args += $" StartWait:{autoStartWaitMS}";
            }

            var adminServicesExecutableStartInfo = new ProcessStartInfo(adminServicesExecutablePath);
            adminServicesExecutableStartInfo.Arguments = args;

            Process adminServicesExecutable = null;

            try
            {
                // Only FileNotFoundException and Win32Exception are caught; any other start failure
                // propagates to the caller.
                adminServicesExecutable = System.Diagnostics.Process.Start(adminServicesExecutableStartInfo);
            }
            catch (Exception fnfe) when (fnfe is System.IO.FileNotFoundException || fnfe is System.ComponentModel.Win32Exception)
            {
                status = StatusType.Exception;
                errorMessage = fnfe.Message;
                adminServicesExecutable = null;
            }

            if (adminServicesExecutable != null)
            {
                var serviceResponseWaitTime = ConfigurationSettings.StartDependentWindowsServices_ResponseWait;

                // NOTE: If this fails to complete the status will still be Unknown.
                bool fRunEnded = false;

                // A zero ResponseWait means no time limit, so -1 makes WaitForExit block until the
                // process ends.
                if (serviceResponseWaitTime.TotalSeconds == 0)
                {
                    fRunEnded = adminServicesExecutable.WaitForExit(-1);
                }
                else
                {
                    // The cast truncates fractional milliseconds; a wait of 00:02:00 becomes
                    // 120000 ms.
                    fRunEnded = adminServicesExecutable.WaitForExit((int)serviceResponseWaitTime.TotalMilliseconds);
                }

                if (fRunEnded)
                {
                    var exitCode = adminServicesExecutable.ExitCode;

                    // An exit code is taken as a StatusType only when it matches a defined member,
                    // so AdminServices.exe and StatusType must keep the same numbering.
                    if (Enum.IsDefined(typeof(StatusType), exitCode))
                    {
                        status = (StatusType)exitCode;
                    }
                    else
                    {
                        // Any other code, say 42, becomes AdminServicesExeFailed, with that number
                        // in the message.
                        status = StatusType.AdminServicesExeFailed;
                        errorMessage = "AdminServices.exe ExitCode: " + exitCode.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (!adminServicesExecutable.HasExited) 
                {
                    // NOTE: We should only check HasExited when AdminServices process timed out.
                    // NOTE: But we leave that up to AdminServices to handle it.
                    status = StatusType.Timeout;

                    // NOTE: If the timeout expired we want to kill the admin services process so that services are not started in the near future.
                    adminServicesExecutable.Kill();
                }
            }

            return new StartDependentWindowsServicesResult(status, errorMessage);
        }
    }
}

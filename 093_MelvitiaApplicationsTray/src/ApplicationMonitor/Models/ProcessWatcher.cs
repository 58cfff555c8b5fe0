using System;
using System.Diagnostics;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    /// <summary>
    /// Polls for a named process and stops polling once a listener claims it, restarting when that
    /// process exits.
    /// </summary>
    class ProcessWatcher
    {
        public class ProcessFoundEventArgs : EventArgs
        {
            /// <summary>
            /// Gets the process identifier.
            /// </summary>
            /// <value>
            /// The process identifier.
            /// </value>
            public int ProcessId { get; private set; }


            /// <summary>
            /// Gets the name of the process.
            /// </summary>
            /// <value>
            /// The name of the process.
            /// </value>
            public string ProcessName { get; private set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="ProcessFoundEventArgs"/> is handled.
            /// </summary>
            /// <value>
            ///   <c>true</c> if handled; otherwise, <c>false</c>.
            /// </value>
            public bool Handled { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessFoundEventArgs"/> class.
            /// </summary>
            /// <param name="processId">The process identifier.</param>
            /// <param name="processName">Name of the process.</param>
            public ProcessFoundEventArgs(int processId, string processName)
            {
                // Handled starts false so the timer keeps polling unless a subscriber claims the
                // process.
                this.Handled = false;
                ProcessId = processId;
                ProcessName = processName;
            }
        }

        /// <summary>
        /// This timer wakes to check to see if <see cref="_processName" /> is currently running
        /// </summary>
        private readonly System.Timers.Timer _processTimer;

        /// <summary>
        /// This is the name of the process we should look for
        /// </summary>
        private readonly string _processName;

        /// <summary>
        /// Occurs when [process found].
        /// </summary>
        public event EventHandler<ProcessFoundEventArgs> ProcessFound;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessWatcher" /> class.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        public ProcessWatcher(string processName)
        {
            this._processName = processName;
            this._processTimer = new System.Timers.Timer();
            // Polling starts immediately; the first check happens one interval after construction.
            this._processTimer.Interval = ConfigurationSettings.AppMonitorProcessMonitorPollInterval.TotalMilliseconds;
            this._processTimer.AutoReset = true;
            this._processTimer.Elapsed += this.ProcessTimer_Elapsed;
            this._processTimer.Start();
        }

        /// <summary>
        /// Sees if the process we are looking for is now available.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Ignored.</param>
        private void ProcessTimer_Elapsed(object sender, System.EventArgs e)
        {
            // GetProcessesByName takes the name without extension and returns an empty array when
            // nothing runs.
            Process[] processes = Process.GetProcessesByName(this._processName);
            if (processes.Length == 0)
            {
                return;
            }

            // Only the first match is reported; other instances with the same name are ignored
            // until this one exits.
            Process process = processes[0];

            ProcessWatcher.ProcessFoundEventArgs args = new ProcessWatcher.ProcessFoundEventArgs(process.Id, process.ProcessName);
            ProcessFound?.Invoke(this, args);
            if (args.Handled)
            {
                // Polling stops while the claimed process runs so it is not reported repeatedly.
                this._processTimer.Stop();
                process.Exited += this.Process_Exited;
                // Exited is raised only after EnableRaisingEvents is set; a process that exits
                // before this point is not reported.
                process.EnableRaisingEvents = true;
            }
        }

        private void Process_Exited(object sender, EventArgs e)
        {
            // Restarting the timer resumes polling for the next instance.
            this._processTimer.Start();
        }
    }
}

using System;
using System.Threading;
using Autodesk.Common.Logging;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Thread-safe tracker for whether the startup scan workflow is running and raising an event when it stops.
    /// Starts Busy; ReleaseInitialHold marks the workflow as no longer running.
    /// </summary>
    internal sealed class StartupScanWorkflowMonitor : IStartupScanWorkflowMonitor, IStartupScanWorkflowHold
    {
        private readonly ILogger _logger;
        /// <summary>
        /// 1 while held (busy), 0 after release.
        /// </summary>
        private int _held;

        /// <summary>
        /// Creates a new instance of the startup scan workflow monitor. 
        /// Initializes the hold flag to 1 (busy).
        /// </summary>
        /// <param name="logger">The logger for the startup scan monitor</param>
        public StartupScanWorkflowMonitor(ILogger logger)
        {
            _logger = logger;
            _held = 1;
        }

        /// <inheritdoc />
        public bool IsWorkflowRunning => _held == 1;

        /// <inheritdoc />
        public event EventHandler? WorkflowCompleted;

        /// <inheritdoc />
        public void ReleaseInitialHold()
        {
            // Only the first release raises WorkflowCompleted; repeated calls are ignored.
            if (Interlocked.Exchange(ref _held, 0) == 1)
            {
                _logger.Log(LogType.Information, "Startup scan workflow completed; releasing hold and notifying gate.");
                WorkflowCompleted?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

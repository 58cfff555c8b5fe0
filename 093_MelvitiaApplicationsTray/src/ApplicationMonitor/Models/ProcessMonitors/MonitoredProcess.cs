using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Timers;
using Melvitia.Applications.Tray.ApplicationMonitor.Currency;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Collections;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.ProcessMonitors
{
    /// <summary>
    /// Encapsulates a monitored running process.
    ///
    /// Derived classes should encapsulate any data that may be required for some monitoring algorithms as well as
    /// contain algorithm specific logic such as how to find the main window of a given monitored process.
    /// </summary>
    internal abstract class MonitoredProcess
    {
        #region Data

        /// <summary>
        /// Null when the update frequency is zero or negative; the process is then never polled and
        /// no close events are raised.
        /// </summary>
        private readonly Timer _activeProcessTimer;
        protected readonly IDesktopConnectorService _desktopConnectorService;
        protected readonly ILogger _logger;
        /// <summary>
        /// Maps each open file to the set of paths it referenced when tracked; the set itself is
        /// the lock object for its entries.
        /// </summary>
        private readonly ConcurrentDictionary<AccessedFile, HashSet<FilePath>> _referencedFiles = new ConcurrentDictionary<AccessedFile, HashSet<FilePath>>();
        /// <summary>
        /// How many tracked open files reference each path; a path is reported closed only once
        /// this drops to zero.
        /// </summary>
        private readonly ConcurrentDictionary<FilePath, int> _referencedFilesReferenceCounts = new ConcurrentDictionary<FilePath, int>();

        #endregion


        #region Constructors

        /// <summary>
        /// Watch the given process for closed files.
        /// </summary>
        protected MonitoredProcess(
            IDesktopConnectorService desktopConnectorService,
            IProcessRetriever processRetriever,
            int processId,
            Version processVersion,
            ApplicationSource applicationSource,
            TimeSpan updateFrequency,
            ILogger logger)
        {
            // Check
            Check.IsNotNull(desktopConnectorService, nameof(desktopConnectorService));
            Check.IsNotNull(processVersion, nameof(processVersion));
            Check.IsNotNull(applicationSource, nameof(applicationSource));
            Check.IsNotNull(processRetriever, nameof(processRetriever));

            // The logger may be null; every log call in this class uses the null-conditional
            // operator.
            _logger = logger;

            // Get the active process
            Process = processRetriever.GetProcessById(processId);
            // Lets HasExited and exit notifications work on the retrieved process.
            Process.EnableRaisingEvents = true;
            ProcessVersion = processVersion;

            ApplicationSource = applicationSource;

            _desktopConnectorService = desktopConnectorService;

            // Polling starts only for a positive frequency, e.g. one second gives a 1000 ms
            // interval.
            if (updateFrequency.TotalSeconds > 0d)
            {
                // AutoReset is false, so each tick runs once and the elapsed handler restarts the
                // timer itself; ticks therefore never overlap.
                _activeProcessTimer = new Timer { Interval = updateFrequency.TotalMilliseconds, Enabled = true, AutoReset = false };
                _activeProcessTimer.Elapsed += activeProcessTimer_Elapsed;
                _activeProcessTimer.Start();
            }
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// The running process being monitored.
        /// </summary>
        public Process Process { get; private set; }

        /// <summary>
        /// The version of the running process being monitored.
        /// </summary>
        public Version ProcessVersion { get; private set; }

        /// <summary>
        /// The application source that specifies how to monitor the running process.
        /// </summary>
        public ApplicationSource ApplicationSource { get; private set; }

        #endregion


        #region Public Methods

        /// <summary>
        /// Accessor function which will return files that have indicated that they are closed on this run of the timer
        /// </summary>
        /// <returns></returns>
        protected virtual IList<AccessedFile> GetNewlyClosedFiles() => new List<AccessedFile>();

        /// <summary>
        /// Determine if it is ok to close a file that the application monitor has tracked open
        /// (Do not close files that Shell Explorer or the user are using.)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual bool OkToCloseFileReference(AccessedFile e) => true;

        /// <summary>
        /// Announcement that a process may have closed a file.
        /// </summary>
        /// <param name="file">Accessed file object.</param>
        public abstract void OnFileAccessed(AccessedFile file);

        /// <summary>
        /// Check if the filename matches the titlebar based on the defined algorithm for the current application.
        /// </summary>
        /// <param name="file">File.</param>
        /// <param name="title">Title.</param>
        /// <returns>True if match.</returns>
        protected bool DoesFileMatchTitle(AccessedFile file, string title)
        {
            // With no version compatible with the running process, no title can match.
            var version = ApplicationSource.GetCompatibleVersion(ProcessVersion);

            return version != null && version.TitleAlgorithms.Any(a => a.DoesFileMatchTitle(file.FullPath, title));
        }

        /// <summary>
        /// Determine if the tracker should track the current application file references.
        /// </summary>
        protected bool ShouldTrackReferences() => ApplicationSource.GetCompatibleVersion(ProcessVersion)?.TrackReferences ?? false;

        /// <summary>
        /// Matches only when the file is bound to this exact window and the window's current title
        /// matches the file.
        /// </summary>
        protected bool DoesFileMatchTitleAndWindowHandle(AccessedFile file, IntPtr windowHandle)
        {
            // Compare window handle first, it is faster
            if (file.WindowHandle != windowHandle)
            {
                return false;
            }

            // Compare current file to main window title text.
            string title = Autodesk.Common.Windows.Win32.NativeHelpers.Windows.GetWindowText(windowHandle);
            return DoesFileMatchTitle(file, title);
        }

        /// <summary>
        /// Track the references of a currently open file under the context of this monitored process.
        /// </summary>
        /// <param name="file"></param>
        protected void TrackReferencedFiles(AccessedFile file)
        {
            try
            {
                // GetOrAdd and the lock on the set keep two threads tracking the same file from
                // double-counting its references.
                var trackedReferences = _referencedFiles.GetOrAdd(file, f => new HashSet<FilePath>());
                lock (trackedReferences)
                {
                    var itemResult = _desktopConnectorService.GetItemsByWorkspacePaths(new ExecutionContext(), new[] { file.FullPath.Value })?.FirstOrDefault()?.Item;
                    // A file unknown to the desktop connector has no references to track.
                    if (itemResult is null) return;

                    var referenceResults = _desktopConnectorService?.GetLocalFileReferences(new ExecutionContext(), itemResult.Id);
                    if (referenceResults is null || !referenceResults.Any()) return;

                    // Save off the results
                    foreach (var referenceResult in referenceResults)
                    {
                        var reference = new FilePath(referenceResult.ReferencePath);

                        // Don't track self references, they don't matter.
                        // Some applications report self-references, especially under MDInoParent
                        if (file.FullPath.Equals(reference)) continue;

                        // Count each referencing file only once.
                        if (!trackedReferences.Add(reference)) continue;
                        // Adds one to the shared count for each open file that first reports this
                        // reference; a missing entry counts as zero.
                        if (!_referencedFilesReferenceCounts.TryGetValue(reference, out var currentReferenceCount))
                        {
                            _referencedFilesReferenceCounts[reference] = 0;
                        }
                        _referencedFilesReferenceCounts[reference] = currentReferenceCount + 1;
                    }
                }
            }
            catch (FaultException<Melvitia.Server.Core.Service.ProviderFault> ex)
            {
                // Provider faults are logged and dropped, leaving the file without tracked
                // references.
                _logger?.Log(LogType.Warning, null, new[] { KeyValuePairUtils.CreateStringPair("AccessType", file.AccessType.ToString()) }, ex, "Application Monitor is unable to track references fo {FileName}", file.FullPath);
            }

        }

        #endregion


        #region Events

        /// <summary>
        /// Called when an accessed file is determined to be closed by the active process.
        /// </summary>
        public event EventHandler<AccessedFile> FileClosed;

        /// <summary>
        /// Called when the active process is determined to be closed by the associated application.
        /// </summary>
        public event EventHandler<MonitoredProcess> ProcessClosed;

        /// <summary>
        /// Notify observers that an accessed file was closed by the active process.
        /// <para>Usually called internally by the base class.</para>
        /// </summary>
        protected void FireFileClosedEvent(AccessedFile accessedFile)
        {
            try
            {
                _logger?.Log(LogType.Info, "{Monitor} has detected a file close of {FileName}", this.GetType().Name, accessedFile.FullPath.Value);

                // A file still referenced by another open file is not reported closed; its own
                // references are still released below.
                if (!_referencedFilesReferenceCounts.TryGetValue(accessedFile.FullPath, out var currentReferenceCount) || currentReferenceCount == 0)
                {
                    FileClosed?.Invoke(this, accessedFile);
                }
                if (_referencedFiles.TryGetValue(accessedFile, out HashSet<FilePath> references))
                {
                    lock (references)
                    {
                        //Close file references.
                        foreach (var reference in references)
                        {
                            // A reference missing from the counts has already been released, so it
                            // is skipped.
                            if (!_referencedFilesReferenceCounts.TryGetValue(reference, out var count)) continue;

                            // This is coming and happening in another thread, use a local copy and decrement,
                            // then save it off.
                            count--;

                            // Example: two open files reference the same path; the first close
                            // leaves 1, and only the second close removes it and reports it
                            // closed.
                            if (count <= 0)
                            {
                                // Release reference and stop tracking just incase, but only fire closing
                                // event if action allows it.
                                _referencedFilesReferenceCounts.TryRemove(reference, out _);

                                var af = new AccessedFile(reference, DateTime.Now, FileAccessType.Load);
                                if (OkToCloseFileReference(af))   // If this file can be closed, notify the application tracker about it.
                                {
                                    FileClosed?.Invoke(this, af);
                                }
                            }
                            else
                            {
                                // Update tracking with the decremented reference count
                                _referencedFilesReferenceCounts[reference] = count;
                            }
                        }
                    }
                    // Asks the service again after the close so references added while the file
                    // was open are also reported, unless another open file still counts them.
                    _referencedFiles.TryRemove(accessedFile, out HashSet<FilePath> removedFileReferences);
                    var item = _desktopConnectorService.GetItemsByWorkspacePaths(new ExecutionContext(), new[] { accessedFile.FullPath.Value })?.FirstOrDefault()?.Item;
                    if (item is null) return;

                    var referenceResults = _desktopConnectorService?.GetLocalFileReferences(new ExecutionContext(), item.Id);
                    if (referenceResults != null)
                    {
                        // Close file references that may have been added since the accessed file was originally opened.
                        foreach (var referenceResult in referenceResults)
                        {
                            var reference = new FilePath(referenceResult.ReferencePath);
                            if (references == null || !references.Contains(reference))
                            {
                                if (!_referencedFilesReferenceCounts.TryGetValue(reference, out var count) || count == 0)
                                {
                                    var af = new AccessedFile(reference, DateTime.Now, FileAccessType.Load);
                                    if (OkToCloseFileReference(af)) // If this file can be closed, notify the application tracker about it.
                                    {
                                        FileClosed?.Invoke(this, af);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (FaultException<Melvitia.Server.Core.Service.ProviderFault> ex)
            {
                _logger?.Log(LogType.Warning, null, null, ex, "Application Monitor is unable to process referenced files during the FireFileCloseEvent for {FileName}", accessedFile.FullPath.Value);
            }
        }

        /// <summary>
        /// Notify observers that the process has determined to have exited.
        /// </summary>
        protected virtual void FireProcessClosedEvent()
        {
            // Subscribers get this monitor as both the sender and the payload.
            ProcessClosed?.Invoke(this, this);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Runs on a thread-pool thread, so subscribers to FileClosed and ProcessClosed are called
        /// off the UI thread.
        /// </summary>
        private void activeProcessTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Once the process has exited the timer is not restarted, so ProcessClosed fires
                // at most once from here.
                if (Process.HasExited)
                {
                    _activeProcessTimer.Stop();
                    FireProcessClosedEvent();
                }
                else
                {
                    var closedFiles = GetNewlyClosedFiles();
                    if (closedFiles != null)
                    {
                        foreach (var closedFile in closedFiles)
                        {
                            FireFileClosedEvent(closedFile);
                        }
                    }

                    // Restarted only after every closed file has been reported, so a slow tick
                    // delays the next one.
                    _activeProcessTimer.Start();
                }
            }
            catch (Exception ex)
            {
                _logger?.Log(LogType.Exception, null, null, ex, "Unexpected error in activeProcessTimer_Elapsed");
                // Rethrows after logging, so a failing tick stops polling because the restart
                // above is skipped.
                throw;
            }
        }

        #endregion
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Melvitia.Applications.Tray.ApplicationMonitor.Currency;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Collections;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.ProcessMonitors
{
    /// <summary>
    /// Watches processes that follow the SDI pattern for resource usage (i.e. the process has 1 main window with a file name in the title bar).
    /// </summary>
    internal class SdiMonitoredProcess : MonitoredProcess
    {
        #region Data

        /// <summary>
        /// The one file believed open in the main window; null when none has been matched yet.
        /// </summary>
        private AccessedFile _currentlyOpenFile;
        /// <summary>
        /// Files reported since the last poll; replaced with an empty bag after every poll.
        /// </summary>
        private ConcurrentBag<AccessedFile> _unhandledFiles = new ConcurrentBag<AccessedFile>();

        #endregion


        #region Constructors

        /// <summary>
        /// Watch the given process for closed files.
        /// </summary>
        public SdiMonitoredProcess(
            IDesktopConnectorService desktopConnectorService,
            IProcessRetriever processRetriever,
            int processId,
            Version processVersion,
            ApplicationSource applicationSource,
            ILogger logger) : base(desktopConnectorService, processRetriever, processId, processVersion, applicationSource, TimeSpan.FromSeconds(1), logger)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add the file to the list of unhandled files, we will determine in the GetNewlyClosedFiles the new state of the file.
        /// is open or closed then.
        /// </summary>
        /// <param name="file"></param>
        public override void OnFileAccessed(AccessedFile file)
        {
            // Because SDI processes can only have one file open at a time, it is ok to simply track
            // this file as being open.
            _unhandledFiles.Add(file);
        }

        /// <summary>
        /// Evaluate the current running process, determine if any of the tracked files are closed or newly opened.
        /// </summary>
        /// <returns></returns>
        protected override IList<AccessedFile> GetNewlyClosedFiles()   // Called on some polling interval from MonitoredProcess base class.
        {
            var retList = new List<AccessedFile>();

            // Without Refresh, MainWindowTitle returns a cached value and title changes would be
            // missed.
            Process.Refresh();  // bust refresh cache so that the Main window title will be recalculated

            var title = Process.MainWindowTitle;
            // An empty title gives no evidence, so nothing is closed, and pending files stay
            // unhandled for the next poll.
            if (string.IsNullOrEmpty(title))
            {
                return retList;
            }

            // Check existing open file
            if ((_currentlyOpenFile != null) && !DoesFileMatchTitle(_currentlyOpenFile, title))
            {
                // The title now names another file, so the previous one is taken as closed.
                retList.Add(_currentlyOpenFile);
                _currentlyOpenFile = null;
            }

            // Check that the new file is in the unhandled files list
            var newFile = _unhandledFiles.FirstOrDefault(f => DoesFileMatchTitle(f, title));

            if (newFile != null)
            {
                // Covers a file opened under the same name from another folder, whose title still
                // matches the old file.
                if ((_currentlyOpenFile != null) && DoesFileMatchTitle(_currentlyOpenFile, title) &&
                    _currentlyOpenFile.Name.Equals(newFile.Name, StringComparison.OrdinalIgnoreCase) && !_currentlyOpenFile.FullPath.Equals(newFile.FullPath)) // Same base name, different path Close!
                {
                    retList.Add(_currentlyOpenFile);
                }

                if (_currentlyOpenFile == null || !_currentlyOpenFile.Equals(newFile)) // Don't log the same file.
                {
                    _logger?.Log(LogType.Info, new[] { KeyValuePairUtils.CreateStringPair("WindowTitle", title) } ,"{Monitor} is now monitoring {FileName}", this.GetType().Name, newFile.FullPath.Value);
                }

                _currentlyOpenFile = newFile;

                if (ShouldTrackReferences())    // Only track references on already-handled files of legacy applications
                {
                    TrackReferencedFiles(newFile);
                }
            }

            // Files reported this poll that never matched the title are dropped, not retried.
            _unhandledFiles = new ConcurrentBag<AccessedFile>();

            return retList;
        }

        #endregion
    }
}

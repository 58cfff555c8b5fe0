/*
 * Tracks which files the monitored process holds locked, and uses
 * RestartManager.GetLockingProcesses to decide both when a file counts as open and when it counts
 * as closed. OnFileAccessed adds a file to the shared _lockedFiles set only while this process's
 * Id is among the file's locking processes, and tracks referenced files the first time it adds
 * one. GetNewlyClosedFiles checks each member of the set again, then removes and returns those the
 * process no longer locks. OkToCloseFileReference refuses to close a reference while its file is
 * still in that set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Common.Collections;
using Autodesk.Common.Windows.Installer;
using Melvitia.Applications.Tray.ApplicationMonitor.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.ProcessMonitors
{
  /// <summary>
  ///   Represents a process that locks its referenced files.
  /// </summary>
  internal class FileLockingMonitoredProcess : MonitoredProcess
  {
    #region Construction
    /// <summary>
    ///   Constructs a MonitoredProcess with the appropriate information set.
    /// </summary>
    public FileLockingMonitoredProcess(IDesktopConnectorService desktopConnectorService, IProcessRetriever processRetriever, int processId, Version processVersion, ApplicationSource applicationSource, Autodesk.Common.Logging.ILogger logger) : this(desktopConnectorService, processRetriever, processId, processVersion, applicationSource, TimeSpan.FromSeconds(2), logger)
    {
    }
    #endregion

    #region Instance variables
    /// <summary>
    /// OnFileAccessed adds to this set and GetNewlyClosedFiles removes from it, so a file stays
    /// here from its first locked sighting until a later check finds it unlocked.
    /// </summary>
    private readonly ConcurrentSet<AccessedFile> _lockedFiles = new ConcurrentSet<AccessedFile>();
    #endregion

    #region Construction
    /// <summary>
    ///   Constructs a MonitoredProcess with the appropriate information set.
    /// </summary>
    protected FileLockingMonitoredProcess(IDesktopConnectorService desktopConnectorService, IProcessRetriever processRetriever, int processId, Version processVersion, ApplicationSource applicationSource, TimeSpan time, Autodesk.Common.Logging.ILogger logger) : base(desktopConnectorService, processRetriever, processId, processVersion, applicationSource, time, logger)
    {
    }
    #endregion

    #region Methods
    protected override bool OkToCloseFileReference(AccessedFile e)
    {
      return !CheckForLocks(e);
    }
    #endregion

    #region Closed files
    private bool CheckForLocks(AccessedFile e)
    {
      return _lockedFiles.Contains(e);
    }
    #endregion

    #region Events
    protected override IList<AccessedFile> GetNewlyClosedFiles()
    {
      var closedFiles = new List<AccessedFile>();

      // The loop runs over a ToArray snapshot, so removing entries inside it does not disturb the
      // enumeration.
      foreach (var accessedFile in _lockedFiles.ToArray())
      {
        // A file still locked by this process stays in the set and is not reported as closed.
        if (RestartManager.GetLockingProcesses(accessedFile.FullPath).Exists(p => p.Id == Process.Id))
        {
          continue;
        }

        _lockedFiles.Remove(accessedFile);
        closedFiles.Add(accessedFile);
      }

      return closedFiles;
    }

    public override void OnFileAccessed(AccessedFile file)
    {
      if (RestartManager.GetLockingProcesses(file.FullPath).Exists(p => p.Id == Process.Id))
      {
        // The membership check limits referenced-file tracking to the first time a locked file is
        // seen, not every access.
        if (!_lockedFiles.Contains(file))
        {
          _lockedFiles.Add(file);
          if (ShouldTrackReferences())
          {
            TrackReferencedFiles(file);
          }
        }
      }
    }
    #endregion
  }
}

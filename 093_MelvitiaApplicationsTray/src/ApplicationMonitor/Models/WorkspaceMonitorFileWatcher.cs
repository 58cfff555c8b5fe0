using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.WorkspaceMonitor;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
  /// <summary>
  ///   Encapsulates the concept of file system watching for changes caused by other processes.
  /// </summary>
  internal class WorkspaceMonitorFileWatcher : IFileWatcher
  {
    #region Instance variables
    /// <summary>
    ///   Monitors user's workspace for changes.
    /// </summary>
    private readonly IWorkspaceMonitor _workspaceMonitor;
    private readonly ILogger _logger;
    #endregion

    #region Construction
    /// <summary>
    ///   Constructs a file watcher.
    /// </summary>
    /// <param name="workspaceMonitor">Monitors user's workspace for changes.</param>
    public WorkspaceMonitorFileWatcher(IWorkspaceMonitor workspaceMonitor, ILogger logger)
    {
      // Only the monitor is checked; the logger may be null, so every log call below goes through
      // the null-conditional operator.
      Check.IsNotNull(workspaceMonitor, "workspaceMonitor");
      _logger = logger;
      _workspaceMonitor = workspaceMonitor;
      // Subscribing here ties this watcher's lifetime to the monitor, and nothing in this class
      // unsubscribes.
      _workspaceMonitor.FileOpened += workspaceMonitor_FileOpened;
      _workspaceMonitor.FilesSavedNow += workspaceMonitor_FilesSavedNow;
    }
    #endregion

    #region Events

    /// <summary>
    ///   Event fired when there is a new opened file.
    /// </summary>
    public event EventHandler<FileEventArgs> FilesOpened;

    /// <summary>
    ///   Event fired when there is a new saved file.
    /// </summary>
    public event EventHandler<FileEventArgs> FilesSaved;
    #endregion

    #region IFileWatcher members
    /// <summary>
    ///   Tells monitor that a process has closed a file.
    /// </summary>
    /// <param name="process">Process that closed the file.</param>
    /// <param name="closedFile">Closed file.</param>
    public void OnFileClosedWithinRunningProcess(Process process, FilePath closedFile)
    {
      Check.IsNotNull(process, "process");
      Check.IsNotNullOrWhitespace(closedFile, "closedFile");

      // Only the process id is forwarded, so the monitor identifies the closer by id rather than
      // by the Process object.
      _workspaceMonitor.FileClosedWithinRunningProcess(process.Id, closedFile);
    }
    #endregion

    #region Event Handlers

    /// <summary>
    ///   When files are saved, fire a FilesSaved event for them.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Event arguments.</param>
    private void workspaceMonitor_FilesSavedNow(object sender, Melvitia.Server.WorkspaceMonitor.FileEventArgs e)
    {
      // An empty batch raises no FilesSaved event, so subscribers never see a save with zero
      // files.
      if (!e.FileEvents.Any())
      {
        return;
      }

      // Each saved file gets its own debug entry before the batch is converted, so the log shows
      // every file even if a subscriber throws.
      foreach (var loggingFileSaveEvent in e.FileEvents)
      {
        _logger?.Log(LogType.Debug,
                    new[]
                    {
                      KeyValuePairUtils.CreateStringPair("IsOpened", loggingFileSaveEvent.IsOpened),
                      KeyValuePairUtils.CreateStringPair("HasOutsideTheConeRefs", loggingFileSaveEvent.OutsideOfConeRefs),
                    },
                    "{Object} detected that {ProcessName} has saved {FileName}",
                    GetType().Name,
                    loggingFileSaveEvent.ProcessName,
                    loggingFileSaveEvent.FilePath);
      }

      // The server-side event infos are projected into this assembly's FileEvent type; ToList
      // materialises them once so subscribers can enumerate repeatedly.
      var fileEventArgs = GetFileEventArgs(e.FileEvents);
      FilesSaved?.Invoke(this, fileEventArgs);
    }

    /// <summary>
    ///   When a file is opened, fire a FilesOpened event for it.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Event arguments.</param>
    private void workspaceMonitor_FileOpened(object sender, Melvitia.Server.WorkspaceMonitor.FileEventArgs e)
    {
      // As with saves, an empty open batch is dropped rather than forwarded.
      if (!e.FileEvents.Any())
      {
        return;
      }

      var fileEventArgs = GetFileEventArgs(e.FileEvents);
      FilesOpened?.Invoke(this, fileEventArgs);
    }
    #endregion

    #region Methods
    private static FileEventArgs GetFileEventArgs(IEnumerable<FileEventInfo> fileEvents)
    {
      return new FileEventArgs(fileEvents.Select(f => new FileEvent(f)).ToList());
    }
    #endregion
  }
}

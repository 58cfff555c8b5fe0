using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Applications.Tray.ApplicationMonitor.Currency;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Autodesk.Common.Windows.Win32;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Melvitia.Common.Utilities.Collections;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.ProcessMonitors
{
  /// <summary>
  ///   Represents a process that has files opened in MDI child windows.
  /// </summary>
  internal class MdiMonitoredProcess : MonitoredProcess
  {
    #region Instance variables
    /// <summary>
    /// Files reported as accessed but not yet matched to a window title; keyed by path, so repeated
    /// reports refresh one entry.
    /// </summary>
    private ConcurrentDictionary<FilePath, AccessedFile> _unhandledFiles = new ConcurrentDictionary<FilePath, AccessedFile>();
    /// <summary>
    /// Files matched to an MDI child window; each window handle should belong to at most one entry
    /// here.
    /// </summary>
    private ConcurrentDictionary<FilePath, AccessedFile> _openFiles      = new ConcurrentDictionary<FilePath, AccessedFile>(); 
    #endregion

    #region Construction
    /// <summary>
    ///   Constructs an MdiMonitoredProcess.
    /// </summary>
    public MdiMonitoredProcess(IDesktopConnectorService desktopConnectorService, IProcessRetriever processRetriever, int processId, Version processVersion, ApplicationSource applicationSource, Autodesk.Common.Logging.ILogger logger) : 
      base (desktopConnectorService, processRetriever, processId, processVersion, applicationSource, TimeSpan.FromSeconds(1), logger)
    {
    }
    #endregion

    #region Methods
    public override void OnFileAccessed(AccessedFile file)
    {
      Autodesk.Extensions.Check.IsNotNull(file, "file");

      AccessedFile accessedFile;
      if (_unhandledFiles.TryGetValue(file.FullPath, out accessedFile))
      {
        // A repeat access only refreshes the timestamp; it does not reset MatchingAttempts.
        accessedFile.Timestamp = file.Timestamp;
      }
      else
      {
        _unhandledFiles[file.FullPath] = file;
      }
    }
    #endregion

    #region Closed Files
    protected override IList<AccessedFile> GetNewlyClosedFiles()
    {
      var closedFiles = new List<AccessedFile>();

      // A process with no main window is treated as having no open windows, and previously open
      // files are neither closed nor changed on this pass.
      if (Process.MainWindowHandle == IntPtr.Zero)
      {
        // There are no MDI windows open, so there can be no files open.
        return closedFiles;
      }

      var mdiWindowHandles = GetMdiWindowHandles();

      var matchFound = new List<AccessedFile>();
      foreach (var openFile in _openFiles.Values)
      {
        // An open file whose window handle and title no longer match any child window is reported
        // as closed.
        if (!mdiWindowHandles.Any(t => DoesFileMatchTitleAndWindowHandle(openFile, t)))
        {
          closedFiles.Add(openFile);
          continue;
        }

        matchFound.Add(openFile);
      }
      // The dictionary is rebuilt from the survivors rather than edited in place while it was
      // being enumerated.
      _openFiles = new ConcurrentDictionary<FilePath, AccessedFile>(matchFound.ToDictionary(f => f.FullPath));

      foreach (var unhandledFile in _unhandledFiles.Values)
      {
        foreach (var windowHandle in mdiWindowHandles)
        {
          // The title is read once per window and compared against each pending file in turn.
          var title = Autodesk.Common.Windows.Win32.NativeHelpers.Windows.GetWindowText(windowHandle);

          if (DoesFileMatchTitle(unhandledFile, title))
          {
            // Before we move on, we should check to see if this window handle was associated with a previous file record.  If so, we
            // must dispose of that file record, to ensure that we do not have two different file records simultaneously pointed
            // to the same window handle.
            var previouslyLinkedFile = _openFiles.Values.SingleOrDefault(f => f.WindowHandle == windowHandle);
            if (previouslyLinkedFile != null && !previouslyLinkedFile.FullPath.Equals(unhandledFile.FullPath))
            {
              AccessedFile ignore;
              _openFiles.TryRemove(previouslyLinkedFile.FullPath, out ignore);
              closedFiles.Add(previouslyLinkedFile);

              // We no longer remove the matching unhandled file. It is the responsibility of the internal calls to the MDI monitor
              // to clean up the unhandled files at appropriate times.
            }

            // A path that is already open keeps its original window link, and the pending entry is
            // not relinked.
            if(_openFiles.ContainsKey(unhandledFile.FullPath))
              break;

            if (ShouldTrackReferences())
            {
              TrackReferencedFiles(unhandledFile);
            }

            unhandledFile.WindowHandle = windowHandle;
            _openFiles[unhandledFile.FullPath] = unhandledFile;
            _logger?.Log(Autodesk.Common.Logging.LogType.Debug,
                        new[]
                        {
                          Melvitia.Common.Utilities.Collections.KeyValuePairUtils.CreateStringPair("WindowTitle", title),
                        },
            "{Monitor} has detected that {ProcessName} has opened {FileName}", 
                                GetType().Name, 
                                Process.ProcessName, 
                                unhandledFile.FullPath.Value);

            break;
          }
        }
      }

      // Increment hanging file's MatchingAttempts properties.
      var filesToRetry = new ConcurrentDictionary<FilePath, AccessedFile>();
      // A pending file gets at most three matching passes before it is dropped: MatchingAttempts
      // moves 0→1→2→3 and at 3 it is not carried over.
      foreach (var item in _unhandledFiles)
      {
        if (item.Value.MatchingAttempts < 3)
        {
          item.Value.MatchingAttempts++;
          filesToRetry[item.Key] = item.Value;
        }
      }
      // Files matched on this pass are still kept here until they run out of attempts.
      _unhandledFiles = filesToRetry;

      return closedFiles;
    }

    /// <summary>
    /// Virtual so that subclasses can find child windows some other way.
    /// </summary>
    protected virtual IEnumerable<IntPtr> GetMdiWindowHandles ()
    {
      return Autodesk.Common.Windows.Win32.NativeHelpers.Windows.GetChildWindowHandlesForMdiApplication(Process.MainWindowHandle).ToArray();
    }

    #endregion
  }
}

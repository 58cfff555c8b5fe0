using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Common.Windows.Win32;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.ProcessMonitors
{
  /// <summary>
  ///   Represents a process that has files open in mdi windows with no common parents.
  /// </summary>
  internal class MdiMonitoredNoCommonParentProcess : MdiMonitoredProcess
  {
    #region Construction
    /// <summary>
    ///   Constructs an MdiMonitoredProcess.
    /// </summary>
    public MdiMonitoredNoCommonParentProcess(IDesktopConnectorService desktopConnectorService, IProcessRetriever processRetriever, int processId, Version processVersion, ApplicationSource applicationSource, ILogger logger) : 
      base (desktopConnectorService, processRetriever, processId, processVersion, applicationSource, logger)
    {
    }
    #endregion

    /// <summary>
    /// This kind of application has no single MDI parent window, so windows are looked up by
    /// process id instead of under the main window.
    /// </summary>
    protected override IEnumerable<IntPtr> GetMdiWindowHandles()
    {
      // All Win32 API calls associated with this guy should be made from the main thread.
      return Autodesk.Common.Windows.Win32.NativeHelpers.Windows.GetWindowHandlesForMdiApplicationWithNoCommonParent(Process.Id).ToArray();
    }
  }
}

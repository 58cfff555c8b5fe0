using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.ApplicationMonitor.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Common.Utilities.Interfaces;
using Inventor;
using Autodesk.Common.Windows.Utils;
using Melvitia.Common.Utilities.Collections;
using GenericProperties = Melvitia.Common.Utilities.Interfaces.GenericProperties;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.ProcessMonitors
{
  /// <summary>
  /// Monitors particularly the Inventor software.
  /// </summary>
  /// <remarks>
  /// Uses a monitor process that is internal to this DLL.  It has no name and is actually a window that communicates to the Inventor software
  /// via a Marshalling Pipeline.  It is merely an in-memory structure and has no meaningful to the file system.
  /// </remarks>
  internal class InventorMonitoredProcess : MonitoredProcess
  {
    #region Instance variables

    private Inventor.Application _inventor;

    private readonly Version       _processVersion;
    private readonly IAdpLogger    _adpLogger;

    // We want ALL of our work being done within a single STA/GUI thread (Autodesk.Common.Windows.Utils.GuiContext class) because we were running into some issues:
    // 			attempted to be xferred to/from an object in a different STA when working with Inventor 2014 interop
    // http://support.microsoft.com/kb/253157
    // Also, updated our design to have our ApplicationMonitor (the thing that is watching all the processes) created in another thread and have the InventorMonitoredProcess functionality (this class is what should keep its own GUI context) 
    //  in its own thread.

    private readonly GuiContext _context;
    #endregion

    #region Construction
    /// <summary>
    ///   Constructs a MonitoredProcess with the appropriate information set.
    /// </summary>
    public InventorMonitoredProcess(IDesktopConnectorService desktopConnectorService, IProcessRetriever processRetriever, int processId, Version processVersion, ApplicationSource applicationSource, Autodesk.Common.Logging.ILogger logger, IAdpLogger adpLogger)
      : base(desktopConnectorService, processRetriever, processId, processVersion, applicationSource, TimeSpan.FromSeconds(0), logger)
    {
      _adpLogger = adpLogger;
      _processVersion   = processVersion;

      // Temporarily disable Marshaling Inventor to a new second thread (we no longer need it), potentially this may impact performance.
      _context = new GuiContext();
      // Run is started with an empty action only to bring up the GUI context; later COM work is
      // queued onto it.
      _context.Run(false, IntPtr.Zero, null, () =>
      {
      });
    }
    #endregion

    #region Methods
    /// <summary>
    /// Called when Inventor quits.
    /// </summary>
    private void ApplicationEvents_OnQuit(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
    {
      // Reporting the event as not handled leaves Inventor's own quit processing unchanged.
      HandlingCode = HandlingCodeEnum.kEventNotHandled;
      FireProcessClosedEvent();
    }

    /// <summary>
    /// Called when Inventor is closing a document.
    /// </summary>
    private void ApplicationEvents_OnCloseDocument(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
    {
      HandlingCode = HandlingCodeEnum.kEventNotHandled;

      // Documents with no full name, such as unsaved new ones, have no file to report and are
      // skipped.
      if (string.IsNullOrWhiteSpace(FullDocumentName))
      {
        return;
      }
      // Closes are timestamped with the local time at which the event arrived.
      FireFileClosedEvent(new AccessedFile(new FilePath(FullDocumentName), DateTime.Now, FileAccessType.Load));
    }

    private static void ApplicationEvents_OnOpenDocument(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
    {
      HandlingCode = HandlingCodeEnum.kEventNotHandled;
    }

    /// <summary>
    /// Method to shut down our GuiContext and event handler codes.
    /// </summary>
    protected override void FireProcessClosedEvent()
    {
      // The COM object is released on the same GUI context thread, which is why this runs through
      // _context rather than inline.
      _context.Run(true, IntPtr.Zero, null, () =>
      {
        // Taking the null check out of the TryCatch clause
        if (_inventor != null)
        {
          var mainMessage = "Application monitor has failed to release the Inventor Interop Service.";
          Exception innerE = null;
          var success = false;
          try
          {
            Marshal.ReleaseComObject(_inventor);
            _inventor = null;
            success = true;
            mainMessage = "Application monitor has released the Inventor Interop Service.";
          }
          catch (Exception e)
          {
            innerE = e;
            // The exception is rethrown after being captured, so the finally block logs the
            // failure and the caller still sees it; base.FireProcessClosedEvent is then skipped.
            throw;
          }
          finally
          {
            // Always logged as a disconnect, with success false unless ReleaseComObject returned.
            LogInteropResult(false, mainMessage, innerE, success);
          }
        }
      });
      base.FireProcessClosedEvent();
    }
    #endregion

    /// <summary>
    /// Intentionally empty: the file-access notifications used by other monitors are ignored for
    /// Inventor.
    /// </summary>
    public override void OnFileAccessed(AccessedFile file)
    {
      // Inventor's API provides the event code we need to know a file was opened or closed.  Let Inventor handle it.
    }

    #region private helper methods
    /// <summary>
    /// Writes both a local log entry and a generic telemetry event; nothing is written when the
    /// message is blank.
    /// </summary>
    private void LogInteropResult(bool connecting, string mainMessage, Exception exception, bool success)
    {
      if (!string.IsNullOrWhiteSpace(mainMessage))
      {
        var eventProps = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var logProps = new List<KeyValuePair<string, string>>();

        eventProps.Add(Constants.InventorVersionProperty, _processVersion?.ToString());
        logProps.Add(KeyValuePairUtils.CreateStringPair(Constants.InventorVersionProperty, _processVersion));

        if (success)
        {
          _logger?.Log(Autodesk.Common.Logging.LogType.Debug, logProps, mainMessage);
        }
        else
        {
          _logger?.Log(Autodesk.Common.Logging.LogType.Error, null, logProps, exception, mainMessage);
        }

        var genericProperties = new GenericProperties();
        genericProperties.Set(ReservedGenericProperties.ReservedGenericProperty1, new Tuple<string, string>(Constants.InventorInteropUseResult, success.ToString(CultureInfo.InvariantCulture)));
        genericProperties.Set(ReservedGenericProperties.ReservedGenericProperty2, new Tuple<string, string>(Constants.InventorVersionProperty, _processVersion?.ToString()));

        var eventName = connecting ? Constants.InventorAppMonitorConnect : Constants.InventorAppMonitorDisconnect;
        // The exception message, when present, takes priority over the summary message in the
        // telemetry details.
        var details = exception?.Message ?? mainMessage;
        _adpLogger.LogGeneric(FrameworkArea.Tray, eventName, success ? GenericType.Info : GenericType.Error, details, genericProperties);

      }
    }
    #endregion

    private static class Constants
    {
      public const string InventorVersionProperty = "InventorVersion";
      public const string InventorInteropUseResult = "Result";
      public const string InventorAppMonitorConnect = "InventorAppMonitor.Connect";
      public const string InventorAppMonitorDisconnect = "InventorAppMonitor.Disconnect";
    }
  }
}

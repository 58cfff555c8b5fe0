using System;
using System.Collections.Generic;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.FileSystem.Common.Contracts;
using static Melvitia.ShellBoost.ShellUtilities;
using Melvitia.Server.Core;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsShell;
using Melvitia.Common.Utilities;
using IInteractive = Melvitia.Server.Core.IInteractive;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// This class writes log message for shell change notification events.
    /// </summary>
    /// <remarks>
    /// This is for testing purpose only which tries to verify if the shell change notification events happen as a result of
    /// connection mapping or unmapping. 
    /// </remarks>
    internal sealed class ShellboostChangeNotificationLogForTest : IDisposable
    {
        private readonly IInteractive _interactive;
        public ShellboostChangeNotificationLogForTest(IInteractive interactive)
        {
            Check.IsNotNull(interactive, nameof(interactive));
            this._interactive = interactive;

            // The handler is static-event based, so this instance stays alive until Dispose
            // unsubscribes it.
            Notify.ChangeNotifyEvent += OnChangeNotifyEvent;
        }

        private void OnChangeNotifyEvent(SHCNE eventId, ShellItemIdList idList1, ShellItemIdList idList2)
        {
            string id = ConvertEventId(eventId);
            string key = "ShellChangeNotifyEvent." + id;
            // Only the first item id list is logged, encoded as Base64 of its raw bytes.
            string value = System.Convert.ToBase64String(idList1.Data);
            LogForTest(key, value);
        }

        private static string ConvertEventId(SHCNE eventId)
        {
            return eventId.ToString();
        }

        public void Dispose()
        {
            Notify.ChangeNotifyEvent -= OnChangeNotifyEvent;
        }

        private void LogForTest(string key, string value)
        {
            KeyValuePair<string, string> kvp = new KeyValuePair<string, string>(key, value);
            KeyValuePair<string, string>[] properties = new[] { kvp };
            _interactive.LogForTest(properties);
        }
    }
}

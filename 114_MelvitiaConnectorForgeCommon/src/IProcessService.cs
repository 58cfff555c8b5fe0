/*
 * Declares actions run through a process service: copying an item link to the clipboard, running a
 * dialog out of process, and showing an environment switcher.
 */
using System;
using Autodesk.DesktopConnector.DataSources.API.Common;

namespace Melvitia.Connector.Forge.Common
{
    public interface IProcessService
    {
        /// <summary>
        /// Takes a retry count and a retry delay for clipboard access, plus the text and title to
        /// show when copying fails.
        /// </summary>
        void ExecuteCopyToClipboard(Uri url, string itemId, IntPtr parentHwnd, int clipboardRetryTimes, int clipboardRetryDelay, string copyLinkFailedText, string productName, string copyLinkFailedTitle);
        void RunOutOfProcessDialog(ExecutionContext executionContext, string duplicateHubDialogTitle, string message, string dialogContent);
        bool ShowEnvSwitcher();
    }
}

using System;
using Autodesk.DesktopConnector.DataSources.API.Common;

namespace Melvitia.Connector.Forge.Common.Utils
{
    /// <summary>
    /// A service of useful process-related methods, running on behalf of the client process (say FusionWorks/FusionDrive/BIM360 Docs etc). 
    /// It is also a wrapper service to proxy calls inside phipin(bootstrapper) to connector host.
    /// So all methods in the class must be implemented via <see cref="IProcessService"/> interface in the connector host.
    /// </summary>
    public static class ProcessService                                                  
    {
        /// <summary>
        /// copies the url to the system clipboard
        /// </summary>
        /// <remarks>This method handles any error that occurs internally</remarks>
        /// <param name="url">url to copy to the clipboard</param>
        /// <param name="itemId">itemId of the item</param>
        /// <param name="parentHwnd">handle of the window used to check if the click was made online or offline</param>
        /// <param name="clipboardRetryTimes">retry time to set the clipboard in case of error</param>
        /// <param name="clipboardRetryDelay">delay amount between two successive retries to set the clipboard</param>
        public static void ExecuteCopyToClipboard(Uri url, string itemId, IntPtr parentHwnd, int clipboardRetryTimes, int clipboardRetryDelay, 
            string copyLinkFailedText, string productName, string copyLinkFailedTitle)
        {
            PlatformServices.GetInstanceOf<IProcessService>().ExecuteCopyToClipboard(url, itemId, parentHwnd, clipboardRetryTimes, clipboardRetryDelay, copyLinkFailedText, productName, copyLinkFailedTitle);
        }

        /// <summary>
        /// Runs the out-of-process dialog available in the FdExecutable and invokes the callback
        /// for custom actions selected by the user.
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="duplicateHubDialogCallback">Callback of the duplicate hub dialog</param>
        /// <param name="message">Message for error or others</param>
        /// <param name="dialogContent">Content of the duplicate hub dialog</param>
        public static void RunOutOfProcessDialog(ExecutionContext executionContext, string duplicateHubDialogCallback, string message, string dialogContent)
        {
            PlatformServices.GetInstanceOf<IProcessService>().RunOutOfProcessDialog(executionContext, duplicateHubDialogCallback, message, dialogContent);
        }

        /// <summary>
        /// Returns the host's answer to whether the environment switcher should be shown.
        /// </summary>
        public static bool ShowEnvSwitcher()
        {
            return PlatformServices.GetInstanceOf<IProcessService>().ShowEnvSwitcher();
        }
    }
}

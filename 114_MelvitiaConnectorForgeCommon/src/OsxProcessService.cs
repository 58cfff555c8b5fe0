/*
 * Implements the process service for macOS. Clipboard copying, the out-of-process dialog and the
 * environment-switcher check all throw PlatformNotSupportedException.
 */
namespace Melvitia.Connector.Forge.Common
{
    using Autodesk.DesktopConnector.DataSources.API.Common;

    internal class OsxProcessService : IProcessService
    {
        /// <summary>
        /// nint is the same native-sized handle type as the IntPtr parameter in the Windows
        /// implementation.
        /// </summary>
        public void ExecuteCopyToClipboard(System.Uri url, string itemId, nint parentHwnd, int clipboardRetryTimes, int clipboardRetryDelay,
            string copyLinkFailedText, string productName, string copyLinkFailedTitle)
        {
            throw new System.PlatformNotSupportedException();
        }

        public void RunOutOfProcessDialog(ExecutionContext executionContext, string duplicateHubDialogTitle, string message, string dialogContent)
        {
            throw new System.PlatformNotSupportedException();
        }

        /// <summary>
        /// Throws rather than returning false, so callers on macOS cannot use it as a plain check.
        /// </summary>
        public bool ShowEnvSwitcher()
        {
            throw new System.PlatformNotSupportedException();
        }
    }
}

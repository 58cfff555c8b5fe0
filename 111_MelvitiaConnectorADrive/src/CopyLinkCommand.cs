/*
 * Copies the web permalink of a drive item to the clipboard. The link is built by PermalinkUtils
 * from the hub's base address and the item. The clipboard call runs on the GUI thread, and the
 * command waits for it to finish before returning.
 */
using System;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common;
using Melvitia.Connector.Forge.Common.Properties;
using Melvitia.Connector.Forge.Common.Utils;

namespace Melvitia.Connector.ADrive
{
    internal sealed class CopyLinkCommand : ViewOnlineCopyLinkBase
    {
        private const string CommandId = "Drive.CopyLink";
        private readonly UiThreadUtil _threadUtil = new UiThreadUtil();

        public CopyLinkCommand()
            : base(CommandId, Resources.CopyLinkCommandText)
        {
        }

        public CommandResult ExecuteCommand(IProcessService processService, string baseUrlWithHub, Item item, IntPtr windowHandle)
        {
            // Files and folders get different path segments, and the item's lineage urn is
            // preferred over its id.
            var originalUri = PermalinkUtils.PermalinkUriForItem(baseUrlWithHub, item);

            var copyToClipboardAction = new Action(() =>
            {
                var msgDetails = Resources.CopyLinkFailedText;
                var msgOptions = Resources.ProductName;
                var msgText = Resources.CopyLinkFailedTitle;
                processService.ExecuteCopyToClipboard(
                    originalUri,
                    string.Empty,
                    windowHandle,
                    5,
                    1000,
                    msgDetails,
                    msgOptions,
                    msgText);
            });

            // Wait blocks the calling thread until the GUI-thread action completes. Success is
            // returned whenever Wait returns, whatever the clipboard outcome.
            _threadUtil.ExecuteOnGuiThread(copyToClipboardAction).Wait();
            return new CommandResult(CommandResult.CommandStatus.Success);
        }
    }
}

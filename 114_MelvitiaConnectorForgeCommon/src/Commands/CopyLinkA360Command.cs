/*
 * Copies an item's A360 permalink to the clipboard as an exported extensible command. The base
 * class finds the item id and builds the permalink. This command runs the copy on the STA thread
 * owned by its UiThreadUtil and blocks until the copy finishes.
 */
using System;
using System.Composition;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands;
using Melvitia.Connector.Forge.Common.Properties;
using Melvitia.Connector.Forge.Common.Utils;

namespace Melvitia.Connector.Forge.Common.Commands
{
    [Export(typeof(ExtensibleCommand))]
    public class CopyLinkA360Command : GoToAndCopyLinkBase
    {
        public const string CommandId = "Fusion.CopyLinkA360";
        /// <summary>
        /// These are passed to the clipboard copy as its retry count and as the delay between
        /// attempts.
        /// </summary>
        private const int _clipboardRetryTimes = 5;
        private const int _clipboardRetryDelay = 1000;

        private readonly UiThreadUtil _threadUtil = new UiThreadUtil();
        public CopyLinkA360Command() : base(CommandId, Resources.CopyLinkCommandText)
        {
        }

        internal override CommandResult ExecuteCommand(WipProviderCommandContext wipCommandContext, string itemId)
        {
            var permalinkUrl = PermalinkUriForItem(wipCommandContext.A360Uri, itemId);

            Action copyLinkAction = () => {
                ProcessService.ExecuteCopyToClipboard(permalinkUrl, itemId, wipCommandContext.ParentWindowHandle, _clipboardRetryTimes,
                    _clipboardRetryDelay, Resources.CopyLinkFailedText, Resources.ProductName, Resources.CopyLinkFailedTitle);
            };

            // Wait blocks the caller until the copy has run on the background UI thread, so
            // Success is returned only after the attempt ends.
            _threadUtil.ExecuteOnGuiThread(copyLinkAction).Wait();

            return new CommandResult(CommandResult.CommandStatus.Success);
        }
    }
}

/*
 * Adds a copy-web-link entry to the context menu and, when it is chosen, copies the item's URL to
 * the clipboard and confirms the copy. Whether the option is offered and which URL is used both
 * come from the base class helpers CheckIncludeCommand and TryGetUnescapedUrlAsync. This class
 * adds the clipboard step and its error handling. A busy clipboard can be retried through the
 * presenter, while any other clipboard failure ends the command.
 */
namespace Melvitia.Core.Drive.Menus
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Common;
    using Autodesk.Common.Exceptions;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Melvitia.Common.Contracts.FileSystem.Common;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities;
    using Melvitia.Core.Properties;
    using Melvitia.Core.SubscriptionManager;
    using Melvitia.FileSystem.Common.Contracts;
    using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

    internal sealed class CopyWebLinkMenuFacilitator : ViewOnlineMenuFacilitatorBase
    {
        private readonly IClipboardService _clipboardService;
        private readonly ICopyWebLinkPresenter _copyWebLinkPresenter;

        public CopyWebLinkMenuFacilitator(IDriveSettings driveSettings, IRemoteFileSystemResolver remoteFileSystemResolver, ISubscriptionManager subscriptionManager, IVirtualFileSystemDispatcher dispatcher, IClipboardService clipboardService, ICopyWebLinkPresenter copyWebLinkPresenter, ILogger logger, IFileSystem fileSystem, IFileSystemItemStatusResolver fileSystemItemStatusResolver)
            : base(driveSettings, remoteFileSystemResolver, subscriptionManager, dispatcher, logger, fileSystem, fileSystemItemStatusResolver)
        {
            this._clipboardService = clipboardService;
            this._copyWebLinkPresenter = copyWebLinkPresenter;
        }

        public override MenuFacilitatorId Id => MenuFacilitatorId.CopyWebLink;

        public override IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
        {
            bool shouldIncludeOption = this.CheckIncludeCommand(selection);

            if (!shouldIncludeOption)
            {
                return Array.Empty<IMenuOption>();
            }

            // The option id "CopyWebLink" must match the string that TryExecuteCommandAsync
            // compares against.
            return new[] { new MenuOption(Resources.CmdCopyWebLink, "CopyWebLink", false) };
        }

        public override async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
        {
            // Returning false for any other id lets the caller offer the command to the next
            // facilitator; the comparison ignores case.
            if (!menuOptionId.Equals("CopyWebLink", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The selection is checked again here because the menu and the command receive it in
            // separate calls.
            if (!this.CheckIncludeCommand(selection))
            {
                _logger.Log(LogType.Error, Tags.Commands, null, "Failed to execute {menuItemId}; item selection was not valid", this.Id);
                return false;
            }

            string unescapedUrl = await this.TryGetUnescapedUrlAsync(selection, ct);
            if (unescapedUrl is null)
            {
                return false;
            }

            if (!this.TrySetClipboardText(unescapedUrl, menuOptionId))
            {
                return false;
            }

            this._copyWebLinkPresenter.ShowCopyConfirmation(unescapedUrl);
            _logger.Log(LogType.Information, Tags.Commands, null, "{operation} operation executed; copied URL to clipboard", menuOptionId);

            return true;
        }

        private bool TrySetClipboardText(string url, string menuOptionId)
        {
            // The loop has no retry count; it ends only when SetText succeeds or a catch clause
            // returns false.
            while (true)
            {
                try
                {
                    this._clipboardService.SetText(url);
                    return true;
                }
                catch (ExternalException ex) when (ex.ErrorCode == Vanara.PInvoke.HRESULT.CLIPBRD_E_CANT_OPEN)
                {
                    // This filtered clause must stay ahead of the general one. It handles only the
                    // case where the clipboard cannot be opened, which may be temporary, so
                    // ShowCopyError decides whether to try again.
                    this._logger.Log(LogType.Warning, Tags.Commands, null, ex, "{operation} failed to copy URL to clipboard; clipboard may be in use by another application", menuOptionId);
                    // A true result from ShowCopyError falls through to the next pass of the loop
                    // and calls SetText again.
                    if (!this._copyWebLinkPresenter.ShowCopyError())
                    {
                        return false;
                    }
                }
                catch (ExternalException ex)
                {
                    // Any other ExternalException is treated as final: an error is logged, the
                    // permanent error is shown and no retry is made. Exceptions of other types are
                    // not caught here and reach the caller.
                    this._logger.Log(LogType.Error, Tags.Commands, null, ex, "{operation} failed to copy URL to clipboard due to a clipboard subsystem error", menuOptionId);
                    this._copyWebLinkPresenter.ShowPermanentCopyError();
                    return false;
                }
            }
        }
    }
}

/*
 * Opens a drive item or address in the browser. The permalink is first signed by the sign-on
 * service so the browser session can use it.
 */
using System;
using System.Diagnostics;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common.Properties;

namespace Melvitia.Connector.ADrive
{
    internal sealed class ViewOnlineCommand : ViewOnlineCopyLinkBase
    {
        public const string CommandId = "Drive.ViewOnline";

        public ViewOnlineCommand()
            : base(CommandId, Resources.GoToCommandText)
        {
        }

        /// <summary>
        /// Builds the unsigned permalink with PermalinkUtils and delegates to the Uri overload.
        /// </summary>
        public static CommandResult ExecuteCommand(ISingleSignOnService ssoService, string baseUrlWithHub, Item item)
        {
            var unsignedUri = PermalinkUtils.PermalinkUriForItem(baseUrlWithHub, item);
            return ExecuteCommand(ssoService, unsignedUri);
        }

        public static CommandResult ExecuteCommand(ISingleSignOnService ssoService, Uri unsignedUri)
        {
            // Only the signed address is opened. Its AbsoluteUri is handed to the shell.
            var signedUri = ssoService.SignUrlForBrowser(unsignedUri);
            Process.Start(signedUri.AbsoluteUri);
            return new CommandResult(CommandResult.CommandStatus.Success);
        }
    }
}

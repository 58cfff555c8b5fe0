/*
 * Opens an item's A360 permalink through Process.Start. It prefers a URL signed by the
 * single-sign-on service and falls back to the plain permalink when signing gives nothing usable.
 * The item id comes from the base class, which returns Failure before this runs when no id can be
 * found.
 */
using System.Composition;
using System.Diagnostics;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands;
using Melvitia.Connector.Forge.Common.Properties;

namespace Melvitia.Connector.Forge.Common.Commands
{
    [Export(typeof(ExtensibleCommand))]
    public class GoToA360Command : GoToAndCopyLinkBase
    {
        public const string CommandId = "Fusion.GoToA360";

        public GoToA360Command() : base(CommandId, Resources.GoToCommandText)
        {
        }

        internal override CommandResult ExecuteCommand(WipProviderCommandContext wipCommandContext, string itemId)
        {
            var permalinkUrl = PermalinkUriForItem(wipCommandContext.A360Uri, itemId);
            // Signing may return null or a URI whose AbsoluteUri is blank, and both cases lead to
            // the unsigned fallback below.
            var urlToLoadInBrowser = wipCommandContext.SingleSignOnService.SignUrlForBrowser(permalinkUrl);

            // Fallback to unsigned URL
            if (string.IsNullOrWhiteSpace(urlToLoadInBrowser?.AbsoluteUri))
            {
                Logging.Logger?.Log(LogType.Warning, "Unable to retrieve a url signed for the browser; instead using: {Url}", permalinkUrl);
            }

            string signedBrowserUrl = urlToLoadInBrowser?.AbsoluteUri;

            Process.Start(string.IsNullOrWhiteSpace(signedBrowserUrl)
                ? permalinkUrl.ToString()          // Fallback to unsigned URL
                : signedBrowserUrl);               // Prefer signed URL

            // Success is returned whenever Process.Start returns without throwing.
            return new CommandResult(CommandResult.CommandStatus.Success);
        }
    }
}

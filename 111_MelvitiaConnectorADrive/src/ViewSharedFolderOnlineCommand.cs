/*
 * Opens a shared folder online, using the cloud address from the shared-folder cache.
 */
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common.Properties;

namespace Melvitia.Connector.ADrive
{
    internal sealed class ViewSharedFolderOnlineCommand : ViewOnlineCopyLinkBase
    {
        public const string CommandId = "Drive.GoToViewOnlySharedFolder";

        public ViewSharedFolderOnlineCommand()
            : base(CommandId, Resources.GoToCommandText)
        {
        }

        public static CommandResult ExecuteCommand(ISingleSignOnService ssoService, SharedFoldersCache.SharedFolder sharedFolder)
        {
            // Reuses ViewOnlineCommand, so the folder address is signed by the sign-on service
            // before it opens.
            return ViewOnlineCommand.ExecuteCommand(ssoService, sharedFolder.CloudUri);
        }
    }
}

/*
 * Opens the root drive web page through the operating system's default handler for the stored
 * address.
 */
using System;
using System.Diagnostics;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common.Properties;

namespace Melvitia.Connector.ADrive
{
    internal sealed class GoToDriveWebCommand : Command
    {
        private readonly string _rootDriveUrl;

        private const string CommandId = "Fusion.GoToA360Root";

        public GoToDriveWebCommand(string rootDriveUrl)
            : this(rootDriveUrl, Resources.OpenAutodeskDriveInBrowser)
        {
        }

        public GoToDriveWebCommand(string rootDriveUrl, string displayName)
            : base(CommandId, displayName)
        {
            // Both null and empty addresses are rejected, and each case throws
            // ArgumentNullException.
            if (string.IsNullOrEmpty(rootDriveUrl)) throw new ArgumentNullException("rootDriveUrl");
            _rootDriveUrl = rootDriveUrl;
        }

        public CommandResult ExecuteCommand()
        {
            // Process.Start with a URL hands it to the shell. Success is returned as soon as the
            // process starts.
            Process.Start(_rootDriveUrl);
            return new CommandResult(CommandResult.CommandStatus.Success);
        }
    }
}

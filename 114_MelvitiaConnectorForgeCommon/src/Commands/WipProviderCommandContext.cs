/*
 * Extends the host's command context with the A360 base URI, an optional WIP connection and the
 * single-sign-on service that the permalink commands read. The selection, current folder and
 * parent window handle are copied from the original context.
 */
using System;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.Connector.Forge.Common.Connections;

namespace Melvitia.Connector.Forge.Common.Commands
{
    internal class WipProviderCommandContext : CommandContext
    {
        public Uri A360Uri { get; }
        public IWipConnection Connection { get; }
        public ISingleSignOnService SingleSignOnService { get; }

        /// <summary>
        /// Leaves Connection null; use the four-argument form when a connection is needed.
        /// </summary>
        public WipProviderCommandContext(
            CommandContext originalContext,
            Uri rootUrl,
            ISingleSignOnService singleSignOnService)
            : this(originalContext, rootUrl, null, singleSignOnService)
        { }

        public WipProviderCommandContext(
            CommandContext originalContext,
            Uri rootUrl,
            IWipConnection wipConn,
            ISingleSignOnService singleSignOnService)
            : base(originalContext.SelectedItems, originalContext.CurrentFolder, originalContext.ParentWindowHandle)
        {
            A360Uri = rootUrl;
            Connection = wipConn;
            SingleSignOnService = singleSignOnService;
        }
    }
}

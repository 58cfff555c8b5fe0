/*
 * Creates tray menu item objects on demand. It combines a fixed set of services, given once at
 * construction, with a dispatcher and an update-manager supplier given on each call. The
 * constructor checks the services and captures them in a lambda stored in _createTrayMenuItems.
 * CreateTrayMenuItems only invokes that lambda, so each call yields a new TrayMenuItems that
 * shares the same service instances with every other one.
 */
using System;
using System.Windows.Threading;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Updates;
using Melvitia.Applications.Tray.Utilities.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Jalvirex;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class TrayMenuItemsFactory : ITrayMenuItemsFactory
    {
        private readonly Func<Dispatcher, Func<UpdateManager>, ITrayMenuItems> _createTrayMenuItems;

        public TrayMenuItemsFactory(
            ICoreLogger coreLogger,
            IAdpInitializer adpInitializer,
            ILoginManager loginManager,
            JALVIREX.Client.SDK.IJalvirexApi jalvirexApi,
            IFileDialogPresenters fileDialogPresenters,
            IDiagnosticLogsCommand diagnosticLogsCommand,
            IMelvitiaServicesBridge melvitiaServicesBridge,
            ISerilogSettings serilogSettings,
            IChangeWorkspaceFromTrayMenuPresenter changeWorkspaceFromTrayMenuPresenter,
            IReferenceExplorerPresenter referenceExplorerPresenter,
            ILaunchDarklyFactory launchDarklyFactory,
            IJalvirexConfiguration jalvirexConfiguration)
        {
            Check.IsNotNull(coreLogger, nameof(coreLogger));
            Check.IsNotNull(loginManager, nameof(loginManager));
            Check.IsNotNull(jalvirexApi, nameof(jalvirexApi));
            Check.IsNotNull(fileDialogPresenters, nameof(fileDialogPresenters));
            Check.IsNotNull(diagnosticLogsCommand, nameof(diagnosticLogsCommand));
            Check.IsNotNull(melvitiaServicesBridge, nameof(melvitiaServicesBridge));
            Check.IsNotNull(serilogSettings, nameof(serilogSettings));
            Check.IsNotNull(changeWorkspaceFromTrayMenuPresenter, nameof(changeWorkspaceFromTrayMenuPresenter));
            Check.IsNotNull(referenceExplorerPresenter, nameof(referenceExplorerPresenter));
            Check.IsNotNull(launchDarklyFactory, nameof(launchDarklyFactory));
            Check.IsNotNull(jalvirexConfiguration, nameof(jalvirexConfiguration));

            // The lambda closes over the constructor parameters, so no separate fields hold the
            // services; they stay alive as long as this factory does.
            _createTrayMenuItems = (dispatcher, getUpdateManager) =>
            {
                // These two arguments are checked on every call, so a null fails here, at creation
                // time, rather than later inside TrayMenuItems.
                Check.IsNotNull(dispatcher, nameof(dispatcher));
                Check.IsNotNull(getUpdateManager, nameof(getUpdateManager));

                // The argument order here differs from the constructor's, since it follows the
                // TrayMenuItems parameter list. getUpdateManager is passed on as a function and
                // not invoked, so no UpdateManager is obtained while the items are created.
                return new TrayMenuItems(
                    coreLogger,
                    adpInitializer,
                    changeWorkspaceFromTrayMenuPresenter,
                    loginManager,
                    dispatcher,
                    jalvirexApi,
                    getUpdateManager,
                    fileDialogPresenters,
                    diagnosticLogsCommand,
                    melvitiaServicesBridge,
                    serilogSettings,
                    referenceExplorerPresenter,
                    launchDarklyFactory,
                    jalvirexConfiguration);
            };
        }

        public ITrayMenuItems CreateTrayMenuItems(Dispatcher dispatcher, Func<UpdateManager> getUpdateManager)
        {
            return _createTrayMenuItems(dispatcher, getUpdateManager);
        }
    }
}

using System;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Drive;
using Melvitia.Core.Utils;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Commands
{
    /// <seealso cref="System.IDisposable" />
    internal sealed class SelectProjectCommand : RenderedCommand, IDisposable
    {
        /// <summary>
        /// The icon source address
        /// </summary>
        private const string IconSrc = "pack://application:,,,/Resources/Select Projects.png";

        /// <summary>
        /// The presenter
        /// </summary>
        private readonly IProjectSelectionPresenter _presenter;

        /// <summary>
        /// The authenticator
        /// </summary>
        private readonly IAuthenticator _authenticator;

        /// <summary>
        /// The drive selector
        /// </summary>
        private readonly IDriveSelector _driveSelector;

        /// <summary>
        /// The synchronize status enabled
        /// </summary>
        private readonly ISyncStatusEnabled _syncStatusEnabled;

        /// <summary>
        /// The modal activity reader
        /// </summary>
        private readonly IModalActivityReader _modalActivityReader;

        /// <summary>
        /// The user interface context
        /// </summary>
        private readonly IUserInterfaceContext _uiContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectProjectCommand" /> class.
        /// </summary>
        /// <param name="presenter">The presenter.</param>
        /// <param name="authenticator">The authenticator.</param>
        /// <param name="driveSelector">The drive selector.</param>
        /// <param name="syncStatusEnabled">The synchronize status enabled.</param>
        /// <param name="modalActivityReader">The modal activity reader.</param>
        /// <param name="uiContext">The user interface context.</param>
        public SelectProjectCommand(IProjectSelectionPresenter presenter, IAuthenticator authenticator, IDriveSelector driveSelector, ISyncStatusEnabled syncStatusEnabled, IModalActivityReader modalActivityReader, IUserInterfaceContext uiContext)
            : base(
                id: CommandId.SelectProject,
                name: Tray.Properties.Resources.CommandNameSelectProject,
                options: RenderedCommandOptions.None,
                iconSource: IconSrc,
                toolbarDisplayName: Resources.SelectProjectsCommandToolbarDisplayName,
                toolbarToolTip: Resources.SelectProjectsCommandToolbarToolTip)
        {
            // Every dependency is checked before any event is subscribed, so a failed check leaves
            // no handler attached to a shared service.
            Check.IsNotNull(presenter, nameof(presenter));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(syncStatusEnabled, nameof(syncStatusEnabled));
            Check.IsNotNull(modalActivityReader, nameof(modalActivityReader));
            Check.IsNotNull(uiContext, nameof(uiContext));

            _presenter = presenter;
            _authenticator = authenticator;
            _driveSelector = driveSelector;
            _syncStatusEnabled = syncStatusEnabled;
            _modalActivityReader = modalActivityReader;
            _uiContext = uiContext;

            // All three events share one handler because any of them can flip the result of
            // CanExecute; Dispose must remove exactly these three subscriptions.
            _authenticator.LoginStatusChanged += NotifyCanExecuteChanged;
            _syncStatusEnabled.SyncEnabledChanged += NotifyCanExecuteChanged;
            _modalActivityReader.ModalActivityEnded += NotifyCanExecuteChanged;
        }

        #region Execution

        /// <summary>
        /// Determines whether this instance can execute the specified command parameter.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>flag indicating execution permission</returns>
        public override bool CanExecute(object parameter)
        {
            // The modal check is evaluated first and unconditionally, even when the user is signed
            // out, so it runs on every CanExecute call.
            bool modalActivityEnded = this._modalActivityReader.CanExecuteWorkflow(WorkflowIds.SelectProject);

            // All three conditions must hold: signed in, sync enabled, and no modal activity
            // blocking this workflow.
            return _authenticator.IsAuthenticated()
                   && _syncStatusEnabled.IsSyncEnabled()
                   && modalActivityEnded;
        }

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            // CanExecute is checked again here because the state can change between the button
            // being enabled and the click arriving.
            if (CanExecute(parameter))
            {
                _presenter.Show(true, false);
            }
        }

        /// <summary>
        /// Determines if this command should be made visible
        /// </summary>
        /// <returns>Visible or not</returns>
        public override bool IsVisible()
        {
            // only show this command if there is at least one drive mounted
            return _driveSelector.GetMountedDrives().Any();
        }
        #endregion

        #region Events

        /// <summary>
        /// Notifies the CanExecute changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void NotifyCanExecuteChanged(object sender, System.EventArgs e)
        {
            // The notification goes through the UI context because the source events may be raised
            // off the UI thread.
            this.RaiseCanExecuteChanged(this._uiContext);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribe to events
            _authenticator.LoginStatusChanged -= this.NotifyCanExecuteChanged;
            // Each removal mirrors a subscription in the constructor; the handler stays referenced
            // by the services until these run.
            _syncStatusEnabled.SyncEnabledChanged -= this.NotifyCanExecuteChanged;
            _modalActivityReader.ModalActivityEnded -= this.NotifyCanExecuteChanged;
        }

        #endregion
    }
}

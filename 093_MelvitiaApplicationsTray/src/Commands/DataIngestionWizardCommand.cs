/*
 * Opens the data ingestion wizard from the menu or toolbar, but only when the user is
 * authenticated and at least one drive is mounted. Subscribers to CommandExecuting are notified
 * just before the presenter shows the wizard.
 */
using Autodesk.Extensions;
using Melvitia.Core.DataIngestion;
using Melvitia.Core.Drive;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Linq;

namespace Melvitia.Applications.Tray.Commands
{
    sealed class DataIngestionWizardCommand : RenderedCommand, IDataIngestionWizardCommand
    {
        private readonly IDataIngestionPresenter _presenter;
        private readonly IAuthenticator _authenticator;
        private readonly IDriveSelector _driveSelector;
        private const string IconSrc = "pack://application:,,,/Resources/Upload with Ref.png";

        public event Action CommandExecuting;

        public DataIngestionWizardCommand(IDataIngestionPresenter presenter,
            IAuthenticator authenticator,
            IDriveSelector driveSelector) : base(CommandId.DataIngestionWizard,
                                            Properties.Resources.DataIngestionWizardCommandDisplayName,
                                            RenderedCommandOptions.None,
                                            IconSrc,
                                            Properties.Resources.DataIngestionWizardCommandDisplayName,
                                            Properties.Resources.DataIngestionWizardCommandToolbarToolTip)
        {
            Check.IsNotNull(presenter, nameof(presenter));
            Check.IsNotNull(authenticator, nameof(authenticator));

            this._presenter = presenter;
            this._authenticator = authenticator;
            this._driveSelector = driveSelector;
        }

        public override bool CanExecute(object parameter)
        {
            // Both conditions are recomputed on every call. Authentication is checked first, so
            // the drive selector is not queried while signed out.
            return this._authenticator.IsAuthenticated() && this._driveSelector.GetMountedDrives().Any();
        }

        public override void Execute(object parameter)
        {
            // Repeats the CanExecute check, so a direct Execute call does nothing and raises no
            // event while the conditions fail.
            if (!this.CanExecute(parameter))
            {
                return;
            }

            this.CommandExecuting?.Invoke();
            this._presenter.Show();
        }

        /// <summary>
        /// Visibility depends only on mounted drives, so with a drive mounted but no sign-in, the
        /// entry is shown yet disabled.
        /// </summary>
        public override bool IsVisible()
        {
            return this._driveSelector.GetMountedDrives().Any();
        }
    }
}

/*
 * Listens for migration status events and shows one migration info dialog on the UI thread when
 * migration is pending or has completed with failures. The constructor subscribes to the reporter,
 * and Dispose unsubscribes and closes any open dialog. The open dialog is tracked in _dialog: a
 * later event reuses it by swapping its data context, and its Closed handler clears the field so
 * the next event creates a fresh dialog.
 */
using System;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Migrations;
using Melvitia.Core.Migrations.CWMigration;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class MigrationInfoPresenter : ICreateOnStartupDependencies, IDisposable
    {
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;
        private readonly ICWMigrationReporter _migrationReporter;
        private readonly IUserInterfaceContext _uiContext;
        private readonly ILogger _logger;
        /// <summary>
        /// Null whenever no dialog is open; Show sets it, and the Closed handler, Close and Dispose
        /// clear it.
        /// </summary>
        private MigrationInfoDialog? _dialog;

        public MigrationInfoPresenter(
            IShowUrlCommandFactory showUrlCommandFactory,
            ICWMigrationReporter migrationReporter,
            IUserInterfaceContext uiContext,
            ILogger logger)
        {
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(migrationReporter, nameof(migrationReporter));
            Check.IsNotNull(uiContext, nameof(uiContext));
            Check.IsNotNull(logger, nameof(logger));

            _showUrlCommandFactory = showUrlCommandFactory;
            _migrationReporter = migrationReporter;
            _uiContext = uiContext;
            _logger = logger.CreateContextLogger(new[] { nameof(MigrationInfoPresenter) }, null);

            // The reporter holds a reference to this presenter until Dispose removes the handler.
            _migrationReporter.MigrationStatusChanged += OnMigrationStatusChanged;
        }

        public void Dispose()
        {
            _migrationReporter.MigrationStatusChanged -= OnMigrationStatusChanged;

            _dialog?.Close();

            _dialog = null;
        }

        public void Show(CWMigrationStatusChangedEventArgs e)
        {
            var vm = new MigrationInfoDialogViewModel(
                e.Succeeded,
                e.Total,
                e.FailedProjectNames.ToList(),
                _showUrlCommandFactory);

            // When a dialog is already open, only its data is replaced and the window brought
            // forward, so a second dialog is never stacked.
            if (_dialog != null)
            {
                _dialog.DataContext = vm;
                _dialog.Activate();
                return;
            }

            _dialog = new MigrationInfoDialog(vm);
            // Clearing the field on close lets the next Show open a new dialog instead of touching
            // a closed one.
            _dialog.Closed += (_, _) => _dialog = null;
            _dialog.ShowDialog();
        }

        public void Close()
        {
            _dialog?.Close();
            _dialog = null;
        }

        private void OnMigrationStatusChanged(object? sender, CWMigrationStatusChangedEventArgs e)
        {
            // For example, Completed with zero failed projects shows nothing, while Pending always
            // shows the dialog.
            if (e.Status == MigrationStatus.Pending ||
                (e.Status == MigrationStatus.Completed && e.FailedProjectNames.Count > 0))
            {
                // Failures other than known programming exceptions are logged and swallowed;
                // programming exceptions still propagate.
                try
                {
                    _uiContext.ExecuteOnUIThread(() => Show(e));
                }
                catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
                {
                    _logger.Log(LogType.Error, "Failed to show migration info dialog.", ex);
                }
            }
        }
    }
}

/*
 * Shows a blocking progress window whenever the migrator reports that a bulk-changes migration has
 * started, then one follow-up dialog that depends on how the migration ended. MigrationReporter
 * wraps the shared migration state and turns each of its Changed events into new text and a new
 * percentage for the window's progress bar and bold status line. A second handler on the same
 * Changed event closes the window once every item has been attempted or a failure has been
 * recorded. After the window closes, a failure leads to a shutdown dialog and an exit request,
 * while a run with migrated items lists them with a link to the backup folder. The constructor
 * subscribes to MigrationStarted and Dispose unsubscribes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Migrations.BulkChanges;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class BulkChangesMigrationPresenter : IDisposable, ICreateOnStartupDependencies
    {
        private readonly IBulkChangesMigrator _migrator;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IGuiContextFactory _guiContextFactory;
        private readonly IApplicationEventsInvoker _applicationEventsInvoker;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;

        /// <summary>
        /// Every dependency is null-checked before any field is set or any event is subscribed, so
        /// a failed check leaves no handler attached to the migrator.
        /// </summary>
        public BulkChangesMigrationPresenter(IBulkChangesMigrator migrator, IMessageBoxBuilderFactory messageBoxBuilderFactory, IGuiContextFactory guiContextFactory, IApplicationEventsInvoker applicationEventsInvoker, IShowUrlCommandFactory showUrlCommandFactory)
        {
            Autodesk.Extensions.Check.IsNotNull(migrator, nameof(migrator));
            Autodesk.Extensions.Check.IsNotNull(messageBoxBuilderFactory, nameof(messageBoxBuilderFactory));
            Autodesk.Extensions.Check.IsNotNull(guiContextFactory, nameof(guiContextFactory));
            Autodesk.Extensions.Check.IsNotNull(applicationEventsInvoker, nameof(applicationEventsInvoker));
            Autodesk.Extensions.Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));

            _migrator = migrator;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _guiContextFactory = guiContextFactory;
            _applicationEventsInvoker = applicationEventsInvoker;
            _showUrlCommandFactory = showUrlCommandFactory;

            // While this instance lives, every migration start opens the dialogs; Dispose removes
            // this same handler.
            _migrator.MigrationStarted += Migrator_MigrationStarted;
        }

        public void Dispose()
        {
            _migrator.MigrationStarted -= Migrator_MigrationStarted;
        }

        private void Migrator_MigrationStarted(object sender, IBulkChangesMigrator.MigrationEventArgs e)
        {
            // All dialog work runs inside the delegate given to the GUI context, so the reporter
            // and the state subscription are created and released within that single run.
            _guiContextFactory.Create().Run(false, IntPtr.Zero, null, () =>
            {
                // Disposing the reporter detaches its own Changed handler once both dialogs are
                // finished.
                using (var reporter = new MigrationReporter(e.MigrationState))
                {
                    // The link output is discarded and only the command is kept; the success
                    // dialog below reuses the same command.
                    Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, "https://help.example/view/CONNECT/{0}/?guid=V17_Upgrade_Preparation", out _, out var helpCommand);

                    // The window has no title bar, and its Learn More button does not close it, so
                    // the only way it closes is through the state callback below.
                    var migratingWindow = _messageBoxBuilderFactory.Create()
                        .AddTitle(Resources.BulkChangesMigrationTitle)
                        .AddText(string.Format(CultureInfo.CurrentCulture, Resources.BulkChangesMigrationDescription, Resources.ProductNameShort))
                        .AddProgressBar(reporter)
                        .AddText(reporter.Text, options => options.SetBold().SetDynamicTextReporter(reporter))
                        .AddButton(options => options.SetText(Resources.CommonButtonText_LearnMore)
                            .SetButtonType(MessageBoxBuilder.ButtonType.Default)
                            .SetCloseOnClick(false)
                            .SetClickedHandler(() => helpCommand.Execute(null)))
                        .BringToFrontOnShow()
                        .DisableTitleBar()
                        .Build();

                    // Example: with Total 10, the window stays open at 9 attempts and closes at
                    // 10; with Total 0 the test is already true, so the window closes at once.
                    void MigrationStateCallback(object sender, EventArgs eventArgs)
                    {
                        // This is also called once right after attaching, in case the state was
                        // already complete before the handler was attached.
                        if (e.MigrationState.Attempted >= e.MigrationState.Total || e.MigrationState.LastFailure != null)
                        {
                            // BeginInvoke queues the close on the window's dispatcher instead of
                            // calling it from whichever thread raised Changed. A close requested
                            // before ShowDialog runs therefore waits in the queue until the dialog
                            // is up.
                            migratingWindow.Dispatcher.BeginInvoke(new Action(() => { migratingWindow.Close(); }));
                        }
                    }

                    // The handler is attached before the manual check, so a change that happens
                    // between the check and the subscription cannot be missed.
                    e.MigrationState.Changed += MigrationStateCallback;
                    MigrationStateCallback(this, EventArgs.Empty);

                    // This blocks until the state callback closes the window.
                    migratingWindow.ShowDialog();

                    // A failure takes precedence over any items that were already migrated, and
                    // the failure dialog's OK button is labelled as a shutdown.
                    if (e.MigrationState.LastFailure != null)
                    {
                        Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, "https://help.example/view/CONNECT/{0}/?guid=Desktop_Connector_Utilities", out _, out var resetUtilityHelpCommand);
                        _messageBoxBuilderFactory.Create()
                            .AddTitle(string.Format(CultureInfo.CurrentCulture, Resources.BulkChangesMigrationFailedTitle, Resources.ProductNameShort))
                            .AddText(string.Format(CultureInfo.CurrentCulture, Resources.BulkChangesMigrationFailedDescription, Resources.ProductNameShort))
                            .AddOkButton(options => options.SetText(Resources.Shutdown).SetButtonType(MessageBoxBuilder.ButtonType.None))
                            .AddButton(options => options.SetText(Resources.CommonButtonText_LearnMore)
                                .SetButtonType(MessageBoxBuilder.ButtonType.Default)
                                .SetCloseOnClick(false)
                                .SetClickedHandler(() => resetUtilityHelpCommand.Execute(null)))
                            .BringToFrontOnShow()
                            .DisableTitleBar()
                            .Build()
                            .ShowDialog();

                        // An exit is requested only after the failure dialog has been dismissed,
                        // with this presenter's name as the source.
                        _applicationEventsInvoker.InvokeExiting(null, nameof(BulkChangesMigrationPresenter), false);
                    }
                    else if (e.MigrationState.Migrated.Any())
                    {
                        _messageBoxBuilderFactory.Create()
                            .AddTitle(Resources.BulkChangesMigratedTitle)
                            .AddText(string.Format(CultureInfo.CurrentCulture, Resources.BulkChangesMigratedDescription, Resources.ProductNameShort))
                            .AddText(string.Join(Environment.NewLine, e.MigrationState.Migrated) + Environment.NewLine)
                            .AddRichText(options =>
                            {
                                // The link text shows only the last segment of the backup path,
                                // for example "Run1" from C:\Backups\Run1, while the command opens
                                // the full location.
                                options.AddHyperLinkedText(
                                    string.Format(CultureInfo.CurrentCulture, Resources.BulkChangesMigratedViewBackup, Path.GetFileName(e.MigrationState.BackupFolderLocation)),
                                    _showUrlCommandFactory.Create(e.MigrationState.BackupFolderLocation.ToString()));
                            })
                            .AddButton(options => options.SetText(Resources.CommonButtonText_LearnMore)
                                .SetButtonType(MessageBoxBuilder.ButtonType.Default)
                                .SetCloseOnClick(false)
                                .SetClickedHandler(() => helpCommand.Execute(null)))
                            .BringToFrontOnShow()
                            .Build()
                            .ShowDialog();
                    }

                    // The callback is detached only after both dialogs have closed, because it
                    // captures the progress window.
                    e.MigrationState.Changed -= MigrationStateCallback;
                }
            });
        }

        /// <summary>
        /// Adapts the migration state to the message box's text and progress reporters. It
        /// subscribes to Changed when constructed and unsubscribes in Dispose, so it must be
        /// disposed to release that handler.
        /// </summary>
        [SuppressMessage("ReSharper", "NotAccessedPositionalProperty.Local", Justification = "Passed to GuiContext.Gui but not actually used?")]
        internal sealed class MigrationReporter :
            MessageBoxBuilder.IDynamicTextReporter,
            MessageBoxBuilder.IProgressBarReporter,
            IDisposable
        {
            private readonly IBulkChangesMigrator.IMigrationState _migrationState;

            public MigrationReporter(IBulkChangesMigrator.IMigrationState migrationState)
            {
                Autodesk.Extensions.Check.IsNotNull(migrationState, nameof(migrationState));
                _migrationState = migrationState;
                _migrationState.Changed += MigrationState_MigrationCountChanged;
            }

            public void Dispose()
            {
                _migrationState.Changed -= MigrationState_MigrationCountChanged;
            }

            /// <summary>
            /// Each state change raises both events, so the text and the progress bar always move
            /// together.
            /// </summary>
            private void MigrationState_MigrationCountChanged(object sender, EventArgs e)
            {
                TextChanged?.Invoke(this, new MessageBoxBuilder.DynamicTextChangedEventArgs(Text));
                // Example: 3 of 8 attempted gives 300 / 8 = 37.5, which Math.Round turns into 38.
                // Math.Max keeps the divisor at least 1, so a Total of 0 yields 0 instead of a
                // division by zero.
                ProgressChanged?.Invoke(this, new MessageBoxBuilder.ProgressChangedEventArgs((int)Math.Round(_migrationState.Attempted * 100.0 / Math.Max(1, _migrationState.Total))));
            }

            public event EventHandler<MessageBoxBuilder.DynamicTextChangedEventArgs> TextChanged;
            public event EventHandler<MessageBoxBuilder.ProgressChangedEventArgs> ProgressChanged;

            /// <summary>
            /// This value is read once for the window's initial text and again on every change.
            /// </summary>
            public string Text => string.Format(
                CultureInfo.CurrentCulture,
                Resources.BulkChangesMigrationProgress,
                _migrationState.Attempted,
                _migrationState.Total);
        }
    }
}

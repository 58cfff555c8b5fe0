/*
 * Shows the user the progress of a sync store migration. The constructor subscribes to the
 * migrator's MigrationStarted event and Dispose removes that subscription. Each start event opens
 * a GUI context that shows a modal progress box. A MigrationReporter drives that box by turning
 * the attempted and total counts into text and a percentage. A false result from the progress box
 * cancels the migration. Once every item has been attempted, a completion box with an auto-closing
 * OK button follows.
 */
using System;
using System.Globalization;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class DatabaseMigrationPresenter : IDisposable, ICreateOnStartupDependencies
    {
        private const int AUTO_CLOSE_SECONDS = 10;
        private readonly ISyncStoreMigrator _migrator;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IGuiContextFactory _guiContextFactory;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;

        public DatabaseMigrationPresenter(ISyncStoreMigrator migrator,
                                          IMessageBoxBuilderFactory messageBoxBuilderFactory,
                                          IGuiContextFactory guiContextFactory,
                                          IShowUrlCommandFactory showUrlCommandFactory)
        {
            // Null dependencies are rejected before any event subscription is made.
            Check.IsNotNull(migrator, nameof(migrator));
            Check.IsNotNull(messageBoxBuilderFactory, nameof(messageBoxBuilderFactory));
            Check.IsNotNull(guiContextFactory, nameof(guiContextFactory));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));

            _migrator = migrator;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _guiContextFactory = guiContextFactory;
            _showUrlCommandFactory = showUrlCommandFactory;

            // This subscription ties the presenter to the migrator until Dispose detaches it.
            _migrator.MigrationStarted += Migrator_MigrationStarted;
        }

        public void Dispose()
        {
            _migrator.MigrationStarted -= Migrator_MigrationStarted;
        }

        private void Migrator_MigrationStarted(object sender, ISyncStoreMigrator.MigrationEventArgs e)
        {
            // A new GUI context is created for every migration start, and both dialogs run inside
            // its Run callback.
            IGuiContext guiContext = _guiContextFactory.Create();
            guiContext.Run(false, IntPtr.Zero, null, delegate
            {
                // The reporter stays attached to the migration state for the whole callback; the
                // using disposes it, which detaches its handler, after both dialogs are done.
                using var reporter = new MigrationReporter(e.MigrationState);
                // The help URL is passed to the helper with its {0} placeholder still in place;
                // the resulting link and command are reused by both message boxes.
                Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, "https://help.vendor.example/view/CONNECT/{0}/?guid=Project_Optimization", out var link, out var command);
                IWindow migratingWindow = _messageBoxBuilderFactory.Create()
                    .AddTitle(Resources.DatabaseMigrationTitle, null)
                    .AddText(string.Format(CultureInfo.CurrentCulture, Resources.DatabaseMigrationDescription, Resources.ProductNameShort), null)
                    .AddProgressBar(reporter)
                    .AddText(reporter.Text, delegate(MessageBoxBuilder.ITextOptions options)
                    {
                        options.SetBold().SetDynamicTextReporter(reporter);
                    })
                    .AddHelp(link, command)
                    .AddCancelButton(null)
                    .BringToFrontOnShow()
                    .Build();
                // Closes the progress window once every item has been attempted. The close is
                // marshalled through the window's dispatcher because the count event may fire off
                // the UI thread. It is also called once right after attaching, in case every item
                // was attempted before the handler was attached.
                EventHandler<EventArgs> closeWhenAllAttempted = delegate
                {
                    if (e.MigrationState.Attempted >= e.MigrationState.Total)
                    {
                        migratingWindow.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            migratingWindow.Close();
                        }));
                    }
                };
                e.MigrationState.AttemptedCountChanged += closeWhenAllAttempted;
                closeWhenAllAttempted(this, EventArgs.Empty);
                // Only an explicit false result cancels the migration; a true or null result
                // leaves it running.
                if (migratingWindow.ShowDialog() == false)
                {
                    e.MigrationState.Cancel();
                }
                // The completion box appears only when the attempted count has reached the total,
                // so a run that was cancelled early shows none.
                if (e.MigrationState.Attempted >= e.MigrationState.Total)
                {
                    _messageBoxBuilderFactory.Create()
                        .AddTitle(Resources.DatabasesMigratedTitle, null)
                        .AddText(string.Format(CultureInfo.CurrentCulture, Resources.DatabasesMigratedDescription, Resources.ProductNameShort), null)
                        .AddHelp(link, command)
                        .AddOkButton(delegate(MessageBoxBuilder.IOkButtonOptions options)
                        {
                            options.SetAutoClose(TimeSpan.FromSeconds(10.0));
                        })
                        .BringToFrontOnShow()
                        .Build()
                        .ShowDialog();
                }
            });
        }

        /// <summary>
        /// Adapts the migration state to the message box's dynamic-text and progress-bar reporter
        /// interfaces and raises both events on every attempted-count change, on whatever thread
        /// raised that change.
        /// </summary>
        internal sealed class MigrationReporter : MessageBoxBuilder.IDynamicTextReporter, MessageBoxBuilder.IProgressBarReporter, IDisposable
        {
            private readonly ISyncStoreMigrator.IMigrationState _migrationState;

            /// <summary>
            /// The progress resource receives attempted first and total second, for example 3 and
            /// 12.
            /// </summary>
            public string Text => string.Format(CultureInfo.CurrentCulture, Resources.DatabaseMigrationProgress, _migrationState.Attempted, _migrationState.Total);

            public event EventHandler<MessageBoxBuilder.DynamicTextChangedEventArgs>? TextChanged;

            public event EventHandler<MessageBoxBuilder.ProgressChangedEventArgs>? ProgressChanged;

            public MigrationReporter(ISyncStoreMigrator.IMigrationState migrationState)
            {
                Check.IsNotNull(migrationState, nameof(migrationState));
                _migrationState = migrationState;
                _migrationState.AttemptedCountChanged += MigrationState_MigrationCountChanged;
            }

            public void Dispose()
            {
                // The using in the start handler depends on this detach; without it the migration
                // state would keep calling a reporter whose dialog has closed.
                _migrationState.AttemptedCountChanged -= MigrationState_MigrationCountChanged;
            }

            private void MigrationState_MigrationCountChanged(object sender, EventArgs e)
            {
                TextChanged?.Invoke(this, new MessageBoxBuilder.DynamicTextChangedEventArgs(Text));
                // The percentage is rounded to the nearest whole number: 1 of 3 gives 33.33 and
                // becomes 33, while 2 of 3 gives 66.67 and becomes 67.
                ProgressChanged?.Invoke(this, new MessageBoxBuilder.ProgressChangedEventArgs((int)Math.Round((double)_migrationState.Attempted * 100.0 / (double)_migrationState.Total)));
            }
        }
    }
}

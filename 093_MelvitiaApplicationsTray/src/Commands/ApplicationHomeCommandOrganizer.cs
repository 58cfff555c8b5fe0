/*
 * Builds the tray's menu and toolbar layouts from a pool of commands indexed by id. The
 * constructor keeps only the IRenderedCommand items. Each layout method then picks entries from
 * that dictionary by CommandId in a fixed order, inserting fresh separators and grouping the help
 * and CER test entries into container commands. GetCommand handles single lookups and returns null
 * when the id is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Exposes default commands for the application
    /// </summary>
    class ApplicationHomeCommandOrganizer : IApplicationHomeCommandOrganizer
    {
        /// <summary>
        /// Keyed by each command's Id; it is filled once in the constructor and not changed
        /// afterward.
        /// </summary>
        private readonly Dictionary<CommandId, IRenderedCommand> commands;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationHomeCommandOrganizer"/> class.
        /// </summary>
        /// <param name="commands">
        /// A collection of compatible <see cref="ICommand"/>s that can be filtered and organized for display in a menu
        /// or a toolbar.
        /// </param>
        public ApplicationHomeCommandOrganizer(IEnumerable<ICommand> commands)
        {
            // Null input throws ArgumentNullException. Items that are not IRenderedCommand are
            // silently dropped, and two commands sharing an Id make ToDictionary throw
            // ArgumentException.
            this.commands = (commands ?? throw new ArgumentNullException(nameof(commands))).OfType<IRenderedCommand>().ToDictionary(c => c.Id, c => c);
        }

        public IEnumerable<ICommand> GetOrderedCommands()
        {
            #region Core Services
            // Every id listed here must have been supplied. A missing one makes the dictionary
            // indexer throw KeyNotFoundException, so the whole menu fails rather than leaving that
            // entry out. New separator and container instances are created on each call, while the
            // named commands are the shared instances from the dictionary.
            return new ICommand[]
            {
                this.commands[CommandId.ShowHomeScreenOnJobFailure],
                new SeparatorCommand(),

                this.commands[CommandId.AlwaysAskToIncludeReferences],
                new SeparatorCommand(),

                this.commands[CommandId.UpdateAvailable],
                new SeparatorCommand(),

                this.commands[CommandId.DataPanel],
                this.commands[CommandId.DataIngestionWizard],
                this.commands[CommandId.SelectProject],
                this.commands[CommandId.ReferenceExplorer],
                new SeparatorCommand(),
              
                this.commands[CommandId.SignInDiagnostics],
                this.commands[CommandId.SignIn],
                this.commands[CommandId.Offline],
                new SeparatorCommand(),

                this.commands[CommandId.SendFeedback],

                new ContainerCommand(Properties.Resources.HelpMenuItem, new ICommand[]
                {
                    this.commands[CommandId.Help],
                    this.commands[CommandId.GettingStarted],
                    this.commands[CommandId.About],
                    new SeparatorCommand(),
                    this.commands[CommandId.CheckForDrives],
                    this.commands[CommandId.ChangeWorkspace],
                    new SeparatorCommand(),
              
                    this.commands[CommandId.CheckForUpdates],
                    this.commands[CommandId.PrivacySettings],
                    this.commands[CommandId.DiagnosticLogs],
                    new SeparatorCommand(),
                    this.commands[CommandId.DiagnosticMode],
                    new SeparatorCommand(),
                    this.commands[CommandId.FileActionsList],
                    this.commands[CommandId.JalvirexSettings],
                    this.commands[CommandId.JalvirexTestHarness],
                    this.commands[CommandId.ViewLogFile],
                    this.commands[CommandId.ProcessViewer]
                }),

                new CerClickCommand(CommandId.Cer, "Cer Tests...", new ICommand[]
                {
                    this.commands[CommandId.CrashTask],
                    this.commands[CommandId.CrashThread],
                    this.commands[CommandId.CrashUIThread],
                    this.commands[CommandId.CrashDispatcher],
                    this.commands[CommandId.GarbageCollect],
                }),

                new SeparatorCommand(),

                this.commands[CommandId.Exit],
            };
            #endregion
        }

        /// <summary>
        /// Visibility is checked once per call and the result is materialized with ToArray, so an
        /// entry that becomes visible later appears only on the next call. Unlike the menu, this
        /// list includes Troubleshooting, and each of its ids must also be present or the indexer
        /// throws.
        /// </summary>
        public IEnumerable<ICommand> GetToolbarOrderedCommands()
        {
            // Add commands in the order you would like them displayed in the toolbar
            return new IRenderedCommand[]
            {
                this.commands[CommandId.SelectProject],
                this.commands[CommandId.ReferenceExplorer],
                this.commands[CommandId.DataPanel],
                this.commands[CommandId.DataIngestionWizard],
                this.commands[CommandId.Troubleshooting]      
            }.Where(c => c.IsVisible()).ToArray();
        }

        /// <summary>
        /// Gets the command associated with the specified <paramref name="id"/> that represents the specific command.
        /// </summary>
        public ICommand GetCommand(CommandId id)
        {
            // Returns null for an unknown id instead of throwing the way the layout methods do.
            if (this.commands.TryGetValue(id, out var command))
            {
                return command;
            }

            return null;
        }
    }
}

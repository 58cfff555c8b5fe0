/*
 * Adds menu placement rules and a parent/child hierarchy to Command for commands found at run
 * time. IsEnabled and IsAvailable both return OnWhiteSpace when nothing is selected and OnItem
 * otherwise. ToCommand uses IsAvailable to pick children and IsEnabled to set the enabled flag,
 * turning the flat command set into a nested Command tree.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands
{
    public abstract class ExtensibleCommand : Command
    {
        public abstract CommandResult ExecuteCommand(CommandContext context);
        public string ParentId { get; set; }
        public int SortOrder { get; set; }
        public bool OnWhiteSpace { get; set; }
        public bool OnItem { get; set; }
        /// <summary>
        /// Both flags start true, so a new command shows on empty space and on selected items until
        /// a subclass clears one.
        /// </summary>
        protected ExtensibleCommand(string id, string displayName ) : base(id, displayName)
        {
            OnWhiteSpace = true;
            OnItem = true;
        }
        /// <summary>
        /// A null SelectedItems counts as an empty selection, and unlike IsAvailable this check
        /// cannot be overridden.
        /// </summary>
        public bool IsEnabled(CommandContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.SelectedItems == null || !context.SelectedItems.Any())
            {
                return OnWhiteSpace;
            }
            return OnItem;
        }
        public virtual bool IsAvailable(CommandContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.SelectedItems == null || !context.SelectedItems.Any())
            {
                return OnWhiteSpace;
            }
            return OnItem;
        }
        /// <summary>
        /// Children are the available commands whose ParentId matches this Id ignoring case, sorted
        /// by SortOrder and converted recursively with the same full list so that grandchildren
        /// nest too; for example B (SortOrder 2) and C (SortOrder 1), both with ParentId A, give A
        /// the children C then B.
        /// </summary>
        internal Command ToCommand(CommandContext context, IEnumerable<ExtensibleCommand> availableCommands)
        {
            var children = availableCommands
                .Where(cmd => !string.IsNullOrEmpty(cmd.ParentId) && cmd.ParentId.Equals(this.Id, StringComparison.OrdinalIgnoreCase) && cmd.IsAvailable(context))
                .OrderBy(cmd => cmd.SortOrder)
                .Select(cmd => cmd.ToCommand(context, availableCommands));
            return new Command(Id, DisplayName, Image, IsBeginningOfGroup, IsEnabled(context), IsChecked, CanBeReplayed, IsDefaultCommand, CommandType, children.ToArray());
        }
        /// <summary>
        /// Flat form with no context, so children are null and enabled is forced to true.
        /// </summary>
        internal Command ToCommandWithoutChildren()
        {
            IEnumerable<Command> children = null;
            return new Command(Id, DisplayName, Image, IsBeginningOfGroup, true, IsChecked, CanBeReplayed, IsDefaultCommand, CommandType, children);
        }
    }
}

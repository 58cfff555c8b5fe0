using System;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.Shell;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Used to identify specific well known commands (rename, delete, etc.)
    /// </summary>
    internal class ShellCommandMapper
    {
        private readonly CommandMap? _commandMap;

        /// <param name="hostApplication">Used to retrieve the corresponding commandMap</param>
        public ShellCommandMapper(IShellHostApplication hostApplication)
        {
            Check.IsNotNull(hostApplication, nameof(hostApplication));
            _commandMap = hostApplication.GetCommandMap();
        }

        /// <returns>True if the menu action is the given command, or is the given Windows CommandId.</returns>
        public bool IsNavigateCommand(ShellMenuInvokeEventArgs e)
        {
            // A null command map gives a null id, and the empty-string Tag fallback never matches
            // null, so the result is false.
            return IsCommandMatch(e, _commandMap?.NavigateFolderCommandId);
        }

        /// <returns>True if the menu item corresponds to the given command.</returns>
        /// <remarks>Useful for determining whether a menu item should be bold, etc.</remarks>
        public bool IsNavigateCommand(ShellMenuItem menuItem)
        {
            return IsCommandMatch(menuItem, _commandMap?.NavigateFolderCommandId);
        }

        /// <returns>True if the menu action is the given command, or is the given Windows CommandId.</returns>
        public bool IsRenameCommand(ShellMenuInvokeEventArgs e)
        {
            return IsCommandMatch(e, _commandMap?.RenameCommandId);
        }

        /// <returns>True if the menu action is the given command, or is the given Windows CommandId.</returns>
        public bool IsNewFolderCommand(ShellMenuInvokeEventArgs e)
        {
            // A new folder command also matches on the shell's DFM_CMD_NEWFOLDER id when the menu
            // tag differs.
            return IsCommandMatch(e, _commandMap?.NewFolderCommandId, DFM_CMD.DFM_CMD_NEWFOLDER);
        }

        /// <param name="e">The IShellMenuInvokeEventArgs that hold the command that is being tested</param>
        /// <param name="commandId">Outputs the command used to test. This is the CommandMap's Delete CommandId</param>
        /// <returns>True if the menu action is the given command, or is the given Windows CommandId.</returns>
        public bool IsDeleteCommand(ShellMenuInvokeEventArgs e, [NotNullWhen(true)] out string? commandId)
        {
            // Unfortunately, verb is used in a nonstandardized way by different applications, so
            // we don't know if the given command is intended to delete an item or map drive, etc.
            commandId = _commandMap?.DeleteCommandId;

            // Removeproperties can get confused with the standard delete command when "Send to recycle bin" is checked. We don't want removeproperties
            // to be treated like a regular delete command.
            if (commandId == null || string.Equals(e.Verb, "removeproperties", StringComparison.OrdinalIgnoreCase))
                return false;

            // Alternate CommandId whenever multiple items are selected. ignoring DFM_CMD_PROPERTIES
            return IsCommandMatch(e, commandId, DFM_CMD.DFM_CMD_DELETE);
        }

        /// <summary>
        /// Checks if the incoming IShellItemMenuInvokeEventArgs corresponds to the given command.
        /// </summary>
        /// <param name="e">The event args to test.</param>
        /// <param name="commandName">Command name to check for.</param>
        /// <param name="alternateCommandId">Optional alternative CommandId to check for.</param>
        private static bool IsCommandMatch(ShellMenuInvokeEventArgs e, string? commandName, DFM_CMD? alternateCommandId = null)
        {
            // Either the menu item tag matches the name, ignoring case, or the raw shell command
            // equals the alternate id; a null alternate never matches.
            return IsCommandMatch(e.MenuItem, commandName) || e.Command == alternateCommandId;
        }

        /// <summary>
        /// Checks if the given IShellMenuItem corresponds to the given command.
        /// </summary>
        /// <param name="menuItem">The menu item to check.</param>
        /// <param name="commandName">The command name to check for.</param>
        /// <returns>True if the given IShellMenuItem corresponds to the given command</returns>
        private static bool IsCommandMatch(ShellMenuItem? menuItem, string? commandName)
        {
            // A missing menu item or tag becomes an empty string, so it never equals a non-empty
            // command name.
            return (menuItem?.Tag?.ToString() ?? string.Empty).Equals(commandName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

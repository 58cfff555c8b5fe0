/*
 * Defines a menu command that groups child commands under one entry. It is shown only when the
 * CER.Test.Enabled app setting is present and is not "false". It extends the plain Command and
 * supplies the rendered-command members itself: the toolbar text falls back to the name, the
 * tooltip falls back to an empty string, and the command is never checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Autodesk.Extensions;

using Melvitia.Common.Utilities.Configuration;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Commands
{
    internal class CerClickCommand : Command, IRenderedCommand
    {
        private readonly string _name;
        private readonly string _toolbarDisplayName;
        private readonly string _toolbarToolTip;

        public CerClickCommand(
        CommandId id,
        string name,
        IEnumerable<ICommand> commands,
        string iconSource = null,
        string toolbarDisplayName = null,
        string toolbarToolTip = null)
        {
            Id = id;
            // Always Undefined here, because this constructor takes no job command id.
            JobCommandId = JobCommandId.Undefined;
            _name = name;
            Commands = commands;
            IconSource = iconSource;
            _toolbarDisplayName = toolbarDisplayName;
            _toolbarToolTip = toolbarToolTip;
        }

        public IEnumerable<ICommand> Commands { get; }

        public CommandId Id { get; }

        public JobCommandId JobCommandId { get; }

        /// <summary>
        /// Never assigned, so it always stays false.
        /// </summary>
        public bool IsCheckable { get; }

        public string IconSource { get; }

        // The default behavior of enabling always minimizes the surface
        // area for a naive inheriter to mistakenly disable the command.
        public override bool CanExecute(object parameter) => true;

        public string GetName() => _name;

        public virtual string GetToolbarDisplayName()
        {
            if (_toolbarDisplayName != null)
            {
                return _toolbarDisplayName;
            }

            return GetName();
        }
        public virtual string GetToolbarToolTip() => _toolbarToolTip ?? string.Empty;

        public virtual bool IsVisible()
        {
            string isCerTestModeEnabled = ExeConfigurationManager.GetAppSetting("CER.Test.Enabled");

            // The comparison ignores case, so "False" hides the command. Any other value, such as
            // "true", "1" or even "no", shows it.
            if (string.IsNullOrEmpty(isCerTestModeEnabled) ||
                isCerTestModeEnabled.Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        public virtual bool GetChecked() => false;
    }
}

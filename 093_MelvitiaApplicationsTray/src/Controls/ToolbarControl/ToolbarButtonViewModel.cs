/*
 * Immutable view model for one toolbar button, holding the label, command, icon source and tool
 * tip that ToolbarViewModel builds from a routed command.
 */
using System.Windows.Input;
using Autodesk.Extensions;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Controls.ToolbarControl
{
    internal class ToolbarButtonViewModel : NotifyPropertyChangedBase
    {
        public string Content { get; }
        public ICommand Command { get; }
        public string IconSource { get; }
        public string ToolTip { get; }

        internal ToolbarButtonViewModel(
            string content,
            ICommand command,
            string iconSource,
            string toolTip)
        {
            // Content and iconSource are checked for null or whitespace, while command and toolTip
            // are checked only for null, so an empty tool tip gets past these checks.
            Check.IsNotNullOrWhitespace(content, nameof(content));
            Check.IsNotNull(command, nameof(command));
            Check.IsNotNullOrWhitespace(iconSource, nameof(iconSource));
            Check.IsNotNull(toolTip, nameof(toolTip));

            Content = content;
            Command = command;
            IconSource = iconSource;
            ToolTip = toolTip;
        }
    }
}

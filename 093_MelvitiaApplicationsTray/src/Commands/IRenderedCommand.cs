/*
 * Extends ICommand with what a menu or toolbar needs to draw it: both identifiers, the names, a
 * toolbar tooltip, visibility, check state and an icon source.
 */
using Melvitia.Core.JobCommands;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Commands
{
    interface IRenderedCommand : ICommand
    {
        CommandId Id { get; }
        JobCommandId JobCommandId { get; }

        string GetName();
        string GetToolbarDisplayName();
        string GetToolbarToolTip();
        bool IsVisible();
        bool GetChecked();

        bool IsCheckable { get; }
        string IconSource { get; }
    }
}

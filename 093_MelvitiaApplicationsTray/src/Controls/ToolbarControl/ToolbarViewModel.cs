/*
 * Builds the toolbar's button list once, at construction, from the router's ordered commands. Only
 * commands that are IRenderedCommand with an IconSource become buttons. Each button's command is
 * an ActivityToolbarCommand that sends clicks back through the same router.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Controls.ToolbarControl
{
    internal class ToolbarViewModel : NotifyPropertyChangedBase
    {
        private readonly ObservableCollection<ToolbarButtonViewModel> _toolbarButtons;

        internal ToolbarViewModel(IActivityCommandRouter commandRouter)
        {
            // The collection is filled here and never changed again in this class, so
            // ToolbarButtonCount stays at its first value.
            _toolbarButtons = Setup(commandRouter.GetToolbarOrderedCommands(), commandRouter);
        }

        public ObservableCollection<ToolbarButtonViewModel> ToolbarButtons => _toolbarButtons;
        public int ToolbarButtonCount => _toolbarButtons.Count;

        private static ObservableCollection<ToolbarButtonViewModel> Setup(
            IEnumerable<ICommand> commands,
            IActivityCommandRouter router)
        {
            var toolbarButtons = new ObservableCollection<ToolbarButtonViewModel>();

            // Commands that are not IRenderedCommand, or that have a null IconSource, are dropped.
            // The remaining commands keep the router's order; for example, the sequence A (icon),
            // B (no icon), C (icon) yields buttons A and C.
            var actionableCommands = commands.OfType<IRenderedCommand>()
                .Where(renderedCommand => renderedCommand.IconSource != null)
                .Select(actionableCommand => new ToolbarButtonViewModel(
                    actionableCommand.GetToolbarDisplayName(),
                    new ActivityToolbarCommand(actionableCommand, router),
                    actionableCommand.IconSource ?? string.Empty,
                    actionableCommand.GetToolbarToolTip()));

            // The Select is lazy, so each button view model, including its argument checks, is
            // created only as this loop enumerates it.
            foreach (var actionable in actionableCommands)
            {
                toolbarButtons.Add(actionable);
            }

            return toolbarButtons;
        }
    }
}

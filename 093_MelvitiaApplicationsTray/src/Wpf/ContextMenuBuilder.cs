/*
 * Builds a WPF context menu from an ordered command list and shows it under a button, refreshing
 * each item from its command just before the menu opens. Initialize builds the menu tree. Display
 * builds it when needed, lets a subclass refresh its commands, then updates each item's
 * visibility, label, enabled state and check state, and opens the menu. Subclasses decide what a
 * leaf item's click does through BindClickEvent. The menu is attached to the button only while it
 * is open. ResetInitialization makes the next Display build a fresh menu from the same commands.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Melvitia.Applications.Tray.Commands;

namespace Melvitia.Applications.Tray.Wpf
{
    internal abstract class ContextMenuBuilder : IContextMenuBuilder
    {
        /// <summary>
        /// Null until Initialize runs, and replaced by a new menu on each Initialize.
        /// </summary>
        private ContextMenu _contextMenu;
        private bool _initialized;
        /// <summary>
        /// Kept as given and enumerated again on each build and on each HasVisibleItems call, so a
        /// lazy sequence is re-evaluated every time.
        /// </summary>
        private readonly IEnumerable<ICommand> _orderedCommands;

        protected ContextMenuBuilder(IEnumerable<ICommand> orderedCommands)
        {
            _orderedCommands = orderedCommands;
        }

        /// <summary>
        /// Only clears the flag; the existing menu is kept until Display calls Initialize again.
        /// </summary>
        public void ResetInitialization()
        {
            _initialized = false;
        }

        public void Initialize(Button targetButton)
        {
            // Each call builds a whole new menu, so calling it twice replaces the earlier menu and
            // its items.
            _contextMenu = new ContextMenu();
            AddCommands(_orderedCommands, _contextMenu.Items);

            // Detaching on close means the button carries no ContextMenu between openings.
            _contextMenu.Closed += (sender, args) =>
            {
                targetButton.ContextMenu = null;
            };
            _contextMenu.PlacementTarget = targetButton;
            _contextMenu.Placement = PlacementMode.Bottom;

            _initialized = true;
        }

        public void Display(Button targetButton)
        {
            if (!_initialized)
            {
                Initialize(targetButton);
            }

            if (_contextMenu == null)
            {
                return;
            }

            // Commands are refreshed before the items, so each item reads current command state.
            RefreshCommands();
            RefreshMenuItems(_contextMenu.Items);

            targetButton.ContextMenu = _contextMenu;
            targetButton.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Returns true as soon as any container command exists, whatever it holds. Otherwise it is
        /// true only if a top-level rendered command is visible. Nested commands are not inspected,
        /// and an empty list gives false.
        /// </summary>
        public bool HasVisibleItems()
        {
            RefreshCommands();

            if (_orderedCommands.OfType<ContainerCommand>().Any())
            {
                return true;
            }

            return _orderedCommands.OfType<IRenderedCommand>().Any(c => c.IsVisible());
        }

        protected abstract void BindClickEvent(IRenderedCommand command, MenuItem menuItem);

        protected virtual void RefreshCommands()
        {
        }

        protected virtual void AddCommands(IEnumerable<ICommand> orderedCommands, ItemCollection collection)
        {
            foreach (var command in orderedCommands)
            {
                if (command is IRenderedCommand renderedCommand)
                {
                    // Tested before the leaf case because a CerClickCommand is also a rendered
                    // command. Its sub-menu item gets no click handler of its own; only its
                    // children do.
                    if (command is CerClickCommand subCommand)
                    {
                        var subMenuItem = new MenuItem { Header = subCommand.GetName(), Tag = subCommand };
                        AddCommands(subCommand.Commands, subMenuItem.Items);
                        collection.Add(subMenuItem);
                    }
                    else
                    {
                        var menuItem = new MenuItem
                        {
                            Header = renderedCommand.GetName(),
                            Tag = renderedCommand,
                            IsChecked = renderedCommand.GetChecked(),
                            IsCheckable = renderedCommand.IsCheckable,
                            ToolTip = renderedCommand.GetToolbarToolTip()
                        };

                        BindClickEvent(renderedCommand, menuItem);

                        collection.Add(menuItem);
                    }
                }
                else if (command is SeparatorCommand)
                {
                    collection.Add(new Separator());
                }
                else if (command is ContainerCommand containerCommand)
                {
                    var menuItem = new MenuItem { Header = containerCommand.Name, Tag = containerCommand };
                    AddCommands(containerCommand.Commands, menuItem.Items);
                    collection.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Refreshes one level of items and hides separators that would be doubled or sit at either
        /// end. Example with A and B visible in [Sep, A, Sep, Sep, B]: the first Sep is shown, then
        /// collapsed as the first visible item. The third is collapsed because the last visible
        /// item before it is a separator. The result is A, Sep, B.
        /// </summary>
        private static void RefreshMenuItems(ItemCollection items)
        {
            Control lastVisibleItem = null;
            Control firstVisibleItem = null;
            foreach (var item in items)
            {
                if (item is Control uiItem)
                {
                    if (item is MenuItem menuItem)
                    {
                        RefreshMenuItem(menuItem);
                    }
                    else if (item is Separator separator)
                    {
                        RefreshSeparator(separator, lastVisibleItem);
                    }

                    // Visibility is read after the refresh above, so it reflects current command
                    // state.
                    if (uiItem.Visibility == Visibility.Visible)
                    {
                        lastVisibleItem = uiItem;
                        if (firstVisibleItem == null)
                        {
                            firstVisibleItem = uiItem;
                        }
                    }
                }
            }

            if (lastVisibleItem is Separator)
            {
                lastVisibleItem.Visibility = Visibility.Collapsed;
            }

            if (firstVisibleItem is Separator)
            {
                firstVisibleItem.Visibility = Visibility.Collapsed;
            }
        }

        private static void RefreshMenuItem(MenuItem menuItem)
        {
            // Sub-menus built from a CerClickCommand carry a rendered command as Tag, so the item
            // itself refreshes and then its children.
            if (menuItem.Tag is IRenderedCommand command)
            {
                // Label, enabled state and check state are re-read from the command on every
                // display, not just when the menu is built.
                menuItem.Visibility = command.IsVisible() ? Visibility.Visible : Visibility.Collapsed;
                menuItem.Header = command.GetName();
                menuItem.IsEnabled = command.CanExecute(null);
                menuItem.IsChecked = command.GetChecked();
                if (command is CerClickCommand)
                {
                    RefreshMenuItems(menuItem.Items);
                }
            }
            else if (menuItem.Tag is ContainerCommand)
            {
                // Container items only recurse; their own header and visibility stay as built.
                RefreshMenuItems(menuItem.Items);
            }
        }

        /// <summary>
        /// A separator is shown only when the previous visible item is not a separator. A null
        /// item, at the start of the list, counts as not a separator.
        /// </summary>
        private static void RefreshSeparator(Separator separator, Control lastVisibleItem)
        {
            separator.Visibility = lastVisibleItem is Separator
                ? Visibility.Collapsed
                : Visibility.Visible;
        }
    }
}

/*
 * Toggles the drag-and-drop setting that decides whether the user is asked to include references.
 * The setting is shown as a checkable menu entry whose checked state is read live from the
 * settings object.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Represents a command to toggle the users preference to always ask the user if drag/dropped files should include their references.
    /// </summary>
    sealed class AlwaysAskToIncludeReferencesCommand : RenderedCommand
    {
        private readonly IDragDropHandlerSettings settings;

        public AlwaysAskToIncludeReferencesCommand(IDragDropHandlerSettings settings)
            : base(CommandId.AlwaysAskToIncludeReferences, Properties.Resources.AlwaysAskToIncludeReferencesMenuItemText)
        {
            this.settings = settings;
        }

        public override bool IsCheckable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads and writes the settings object directly with no cached copy, so the check mark
        /// matches the stored value.
        /// </summary>
        private bool IsAlwaysAskToIncludeReferencesChecked
        {
            get
            {
                return this.settings.AlwaysAskToIncludeReferences;
            }
            set
            {
                this.settings.AlwaysAskToIncludeReferences = value;
            }
        }

        public override bool GetChecked()
        {
            return this.IsAlwaysAskToIncludeReferencesChecked;
        }

        /// <summary>
        /// Visibility follows DragDropCommandsEnabled, but CanExecute ignores it, so a hidden entry
        /// still toggles if it is invoked.
        /// </summary>
        public override bool IsVisible()
        {
            return this.settings.DragDropCommandsEnabled;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // Flips the stored value, so true becomes false and false becomes true.
            this.IsAlwaysAskToIncludeReferencesChecked = !this.IsAlwaysAskToIncludeReferencesChecked;
        }
    }
}

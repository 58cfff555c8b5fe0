namespace Melvitia.Core.Drive.Menus
{
    using System;

    /// <summary>
    /// Provides additional information about the execution of a menu item.
    /// </summary>
    internal sealed class MenuCommandExecutionAttemptedEventArgs : EventArgs
    {
        /// <summary>
        /// menuId is stored as given; it is the id passed to TryExecuteCommandAsync.
        /// </summary>
        public MenuCommandExecutionAttemptedEventArgs(string menuId, bool succeeded)
        {
            this.MenuId = menuId;
            this.Succeeded = succeeded;
        }

        /// <summary>
        /// Gets the unique id of the menu option that was used.
        /// </summary>
        public string MenuId { get; }

        /// <summary>
        /// Gets a value indicating whether the command was able to be executed successfully.
        /// </summary>
        public bool Succeeded { get; }
    }
}

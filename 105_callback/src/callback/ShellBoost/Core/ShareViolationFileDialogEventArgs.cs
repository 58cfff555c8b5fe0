using WindowsShell = callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    ///
    /// <summary>
    ///     File operation share violation dialog interception event 
    ///     arguments, such as the response to give to the dialog.
    /// </summary>
    ///
    public class ShareViolationFileDialogEventArgs : FileDialogEventArgs
    {
        /// <summary>
        /// Only the library creates these. A handler may set Response; left null, it means do
        /// nothing with the dialog.
        /// </summary>
        internal ShareViolationFileDialogEventArgs(
            FileDialogEventType type, ShellFolder folder)
            : base(type, folder)
        {
        }

        ///
        /// <summary>
        ///     Gets or sets the response to give to the dialog.
        /// </summary>
        ///
        /// <value>
        ///     One of the values describing how to dismiss a share violation 
        ///     dialog box for a file operation, or null to do nothing.
        /// </value>
        ///
        public WindowsShell::FDE_SHAREVIOLATION_RESPONSE? Response { get; set; }
    }
}

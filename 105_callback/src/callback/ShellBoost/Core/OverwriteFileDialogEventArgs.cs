using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides information for the <see cref="FDE_OVERWRITE" /> event.
    /// </summary>
    public sealed class OverwriteFileDialogEventArgs : FileDialogEventArgs
    {
        /// <summary>
        /// Created only inside the library. Response stays null unless a handler sets it, which
        /// keeps "no answer" distinct from every response value.
        /// </summary>
        internal OverwriteFileDialogEventArgs(FileDialogEventType type, ShellFolder folder)
            : base(type, folder)
        {
        }

        /// <summary>
        /// Gets or sets the response to be returned to Windows Shell.
        /// </summary>
        public FDE_OVERWRITE_RESPONSE? Response { get; set; }
    }
}

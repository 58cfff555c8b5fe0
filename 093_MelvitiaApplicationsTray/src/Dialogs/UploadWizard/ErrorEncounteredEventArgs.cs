using System;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// The EventArgs for the ErrorEncountered event in the UploadWizard class
    /// </summary>
    internal sealed class ErrorEncounteredEventArgs : EventArgs
    {
        /// <summary>
        /// Both strings are required; empty strings are allowed.
        /// </summary>
        public ErrorEncounteredEventArgs(string title, string message)
        {
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        /// <summary>
        /// Gets the title for the error
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Gets the message for the error
        /// </summary>
        public string Message { get; }
    }
}

using System;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    /// <summary>
    /// Provides event data describing an exception that occurred in the naming standard rename wizard, 
    /// along with the object that raised it.
    /// </summary>
    public class ViewModelExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the object that raised the event or triggered the exception.
        /// </summary>
        public object Sender { get; }

        /// <summary>
        /// Gets the exception that occurred.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="sender">The object that raised the event or triggered the exception.</param>
        /// <param name="exception">The exception that occurred.</param>
        public ViewModelExceptionEventArgs(object sender, Exception exception)
        {
            // Sender may be the wizard view model or an individual editor, whichever passed the
            // exception up.
            Sender = sender;
            // The exception is stored as given, including ExpectedException instances carrying
            // user-facing rename messages.
            Exception = exception;
        }
    }
}

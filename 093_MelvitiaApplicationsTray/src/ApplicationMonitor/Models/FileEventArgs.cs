namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// FileEvent information given when a file is closed
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    internal class FileEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileEventArgs"/> class.
        /// </summary>
        /// <param name="fileEvents">The list of file events</param>
        public FileEventArgs(IEnumerable<FileEvent> fileEvents)
        {
            // The sequence may be null; the handler in ApplicationMonitor ignores a null list.
            this.FileEvents = fileEvents;
        }

        /// <summary>
        /// Gets the list of files and the processes that access them
        /// </summary>
        /// <value>The file events.</value>
        public IEnumerable<FileEvent> FileEvents { get; private set; }
    }
}

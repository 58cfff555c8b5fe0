namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    using System.Diagnostics;
    using Melvitia.Server.WorkspaceMonitor;
    using Autodesk.Common.IO;

    /// <summary>
    /// Info about a file that was just opened or closed in i legacy application (like Inventor or AutoCAD)
    /// </summary>
    [DebuggerDisplay("{" + nameof(ProcessName) + "} - {" + nameof(FilePath) + ".Value}")]
    internal class FileEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileEvent"/> class.
        /// </summary>
        /// <param name="wsmFileInfo">The file information from either add-in or WSM.</param>
        internal FileEvent(Melvitia.Server.WorkspaceMonitor.FileEventInfo wsmFileInfo)
        {
            this.ProcessName = wsmFileInfo.ProcessName;
            this.ProcessId = wsmFileInfo.ProcessId;
            // The path is wrapped in FilePath here, so every consumer receives the same type.
            this.FilePath = new FilePath(wsmFileInfo.FilePath);
        }

        /// <summary>
        /// Gets the name of the process.
        /// </summary>
        /// <value>The name of the process.</value>
        public string ProcessName { get; private set; }

        /// <summary>
        /// Gets the process identifier.
        /// </summary>
        /// <value>The process identifier.</value>
        public int ProcessId { get; private set; }

        /// <summary>
        /// Gets the full path to the file.
        /// </summary>
        /// <value>The full path to the file.</value>
        public FilePath FilePath { get; private set; }
    }
}

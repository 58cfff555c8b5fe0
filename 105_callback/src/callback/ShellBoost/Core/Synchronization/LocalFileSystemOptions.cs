using System;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides options for operating the local file system.
    /// </summary>
    public class LocalFileSystemOptions
    {
        /// <summary>
        /// The directory path for storing temporary files.
        /// </summary>
        public virtual string TempDirectoryPath { get; set; }
        /// <summary>
        /// Maximum duration for the self events filter gets expired.
        /// </summary>
        public virtual TimeSpan SelfEventsFilterMaximumDuration { get; set; }
        /// <summary>
        /// If the shell has to notified with the changes made while synchronization. Default is <c>true</c>.
        /// </summary>
        public virtual bool NotifyShell { get; set; }
        /// <summary>
        /// If the local file system has to compare the attributes of the entries before operation. Default is <c>true</c>.
        /// </summary>
        public virtual bool FilterBySyncEntryAttributes { get; set; }
        /// <summary>
        /// Buffer size (in bytes) for the events watcher.
        /// </summary>
        public virtual int EventsWatcherBufferSize { get; set; }

        /// <summary>
        /// Constructs a new instance of the <see cref="LocalFileSystemOptions"/> class.
        /// </summary>
        public LocalFileSystemOptions()
        {
            // These defaults can be replaced after construction, since every option is settable
            // and virtual.
            NotifyShell = true;
            FilterBySyncEntryAttributes = true;
            // This is about the time a self-made change is expected to come back as a watcher
            // event; later events pass through.
            SelfEventsFilterMaximumDuration = TimeSpan.FromMilliseconds(2000);
            // 64 * 1024 * 10 = 655,360 bytes.
            EventsWatcherBufferSize = 64 * 1024 * 10;
        }
    }
}

using System;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides data for the <see cref="LocalFileSystem.LocalEntryInclude"/> event.
    /// </summary>
    public class LocalFileSystemEntryIncludeEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="LocalFileSystemEntryIncludeEventArgs"/> class.
        /// </summary>
        /// <param name="entry">The local file system entry to include.</param>
        public LocalFileSystemEntryIncludeEventArgs(FileSystemEntry entry)
        {
            // A null entry is rejected here so handlers can always read Entry without checking it.
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            Entry = entry;
            // Entries are included by default; a handler must set this to false to skip one.
            IsIncluded = true;
        }

        /// <summary>
        /// The local file system entry to include.
        /// </summary>
        public FileSystemEntry Entry { get; }
        /// <summary>
        /// If the local entry is included. Niether client nor server event will be raised for this entry if this property is set to <c>false</c>.
        /// </summary>
        public virtual bool IsIncluded { get; set; }
    }
}

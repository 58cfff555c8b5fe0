using System;
using System.ComponentModel;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides information for a request to select an item and optionally place it in edit mode.
    /// </summary>
    public sealed class SelectAndEditItemEventArgs : HandledEventArgs
    {
        /// <summary>
        /// Created only inside the library. Arguments are stored as given. A handler sets Handled
        /// to report that it processed the request.
        /// </summary>
        internal SelectAndEditItemEventArgs(ShellFolder folder, ShellItemIdList idList, NMCSAEI_FLAGS flags)
        {
            Folder = folder;
            ItemIdList = idList;
            Flags = flags;
        }

        /// <summary>
        /// Gets the current folder.
        /// </summary>
        public ShellFolder Folder { get; }

        /// <summary>
        /// Gets the IDL of the object responsible for this event.
        /// </summary>
        public ShellItemIdList ItemIdList { get; }

        /// <summary>
        /// Gets the <see cref="NMCSAEI_FLAGS"/> flags of the request.
        /// </summary>
        public NMCSAEI_FLAGS Flags { get; }
    }
}

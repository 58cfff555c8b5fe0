using System;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>Provides event data of a file transfer operation.</summary>
    public abstract class FileTransferEventArgs: EventArgs {
        readonly ShellUtilities.IShellItem _item;
        readonly ShellUtilities.IShellItem _folder;

        /// <summary>
        /// Item and folder may be null; every derived property below then returns null rather than
        /// calling into the shell.
        /// </summary>
        internal FileTransferEventArgs(TRANSFER_SOURCE_FLAGS flags, ShellUtilities.IShellItem item, string newName, ShellUtilities.IShellItem folder) {
            _item = item;
            _folder = folder;
            Flags = flags;
            NewName = newName;
        }

        ///<summary>Gets the IShellItem associated with the file transfer.</summary>
        public object Item => _item;

        /// <summary>Gets the IShellItem associated with the folder.</summary>
        public object Folder => _folder;

        /// <summary>Gets the new name of the item.</summary>
        public string NewName { get; }

        /// <summary>Gets flags.</summary>
        public TRANSFER_SOURCE_FLAGS Flags { get; }

        /// <summary>Gets the absolute parsing ID list of the folder associated with the file transfer.</summary>
        public ShellItemIdList FolderIdList => _folder != null ? ShellUtilities.GetIdList(_folder) : null;

        /// <summary>Gets the absolute parsing path of the folder associated with the file transfer.</summary>
        public string FolderPath => _folder != null ? ShellUtilities.GetDisplayName(_folder, SIGDN.SIGDN_DESKTOPABSOLUTEPARSING) : null;

        /// <summary>Gets the absolute parsing ID list of the item associated with the file transfer.</summary>
        public ShellItemIdList ItemIdList => _item != null ? ShellUtilities.GetIdList(_item) : null;

        /// <summary>Gets the absolute parsing path of the item associated with the file transfer.</summary>
        public string ItemPath => _item != null ? ShellUtilities.GetDisplayName(_item, SIGDN.SIGDN_DESKTOPABSOLUTEPARSING) : null;

        /// <summary>Gets or sets the HRESULT of the operation.</summary>
        public int HResult { get; set; }
    }

    /// <summary>Provides event data of a file update progress.</summary>
    public sealed class FileUpdateProgressEventArgs: EventArgs {

        /// <summary>
        /// No range check: WorkSoFar is not limited to WorkTotal, and either may be zero or
        /// negative.
        /// </summary>
        internal FileUpdateProgressEventArgs(int workTotal, int workSoFar) {
            WorkTotal = workTotal;
            WorkSoFar = workSoFar;
        }

        /// <summary>Gets the total amount of units that make up the operation.</summary>
        public int WorkTotal { get; }

        /// <summary>Gets the number of units that have been completed.</summary>
        public int WorkSoFar { get; }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using callback.ShellBoost.Core.WindowsShell;
using static callback.ShellBoost.Core.WindowsShell.CDB2GVF;
using static callback.ShellBoost.Core.WindowsShell.ErrorCode;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Arguments for one file dialog event. HResult starts at S_OK, so a handler that does nothing
    /// reports success.
    /// </summary>
    public class FileDialogEventArgs : EventArgs
    {
        internal FileDialogEventArgs(FileDialogEventType type, ShellFolder folder)
        {
            Type = type;
            Folder = folder;
            HResult = S_OK;
        }

        public FileDialogEventType Type { get; }

        public ShellFolder Folder { get; }

        public IntPtr Hwnd { get; internal set; }

        public ShellItemIdList FolderIdList { get; internal set; }

        public ShellItemIdList CurrentSelectionIdList { get; internal set; }

        public ShellItemIdList[] ResultsIdLists { get; internal set; }

        public ShellItemIdList[] ItemsIdLists { get; internal set; }

        /// <summary>
        /// First entry of ItemsIdLists. It is null when the array is null or empty, and further
        /// entries are ignored.
        /// </summary>
        public ShellItemIdList ItemIdList => ItemsIdLists?.FirstOrDefault();

        /// <summary>
        /// The same rule applies to ResultsIdLists.
        /// </summary>
        public ShellItemIdList ResultIdList => ResultsIdLists?.FirstOrDefault();

        public int FileTypeIndex { get; internal set; }

        public string FileName { get; internal set; }

        /// <summary>
        /// True if this event was regarding a GetOpenFileName.
        /// </summary>
        public bool IsCommonDialog { get; internal set; }

        /// <summary>
        /// Is the current dialog a save dialog? This can only return true for IFileDialog-based interface.
        /// Please note that this is an attempt to give guidance only. Explorer is not really consistent and does not give
        /// that flag always.
        /// </summary>
        public bool IsFileSave => ViewFlags.HasFlag(CDB2GVF_ISFILESAVE);

        /// <summary>
        /// Is the current dialog a folder picker? This can only return true for IFileDialog-based interface.
        /// </summary>
        public bool IsFolderPicker => ViewFlags.HasFlag(CDB2GVF_ISFOLDERPICKER);

        public FILEOPENDIALOGOPTIONS Options { get; internal set; }

        public long LParam { get; internal set; }

        /// <summary>
        /// IsFileSave and IsFolderPicker are derived from these flags, so with no flags set both
        /// read false.
        /// </summary>
        public CDB2GVF ViewFlags { get; internal set; }

        public int HResult { get; set; }
    }
}

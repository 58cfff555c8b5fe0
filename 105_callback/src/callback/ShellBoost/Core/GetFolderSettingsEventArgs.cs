/*
 * Event data in which a handler supplies view settings for a folder window. The constructor seeds
 * sentinel values: automatic view mode, -1 for icon size and group subset count, and a success
 * HResult. HasChanged compares against those sentinels to tell whether the handler set anything.
 */
using System;
using System.ComponentModel;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using static callback.ShellBoost.Core.WindowsShell.ErrorCode;
using static callback.ShellBoost.Core.WindowsShell.FOLDERFLAGS;
using static callback.ShellBoost.Core.WindowsShell.FOLDERVIEWMODE;

namespace callback.ShellBoost.Core
{
    public sealed class GetFolderSettingsEventArgs : EventArgs
    {
        internal GetFolderSettingsEventArgs(GetFolderSettingsEventType type, ShellFolder folder, IntPtr hwnd)
        {
            Type = type;
            Folder = folder;
            ViewMode = FVM_AUTO;
            GroupSubsetCount = -1;
            IconSize = -1;
            HResult = S_OK;
            Hwnd = hwnd;
        }

        /// <summary>
        /// True once any sentinel is replaced. Flags counts only when nonzero, and an empty
        /// EmptyText still counts. GroupByDirection and HResult are not checked, so changing only
        /// those reports no change.
        /// </summary>
        internal bool HasChanged =>
            ViewMode != FVM_AUTO ||
            IconSize != -1 ||
            Flags != 0 ||
            EmptyText != null ||
            GroupSubsetCount != -1 ||
            !GroupByKey.IsNull;

        public GetFolderSettingsEventType Type { get; }

        public ShellFolder Folder { get; }

        public IntPtr Hwnd { get; }

        public FOLDERVIEWMODE ViewMode { get; set; }

        /// <summary>
        /// Can be -1 if not specified.
        /// </summary>
        public int IconSize { get; set; }

        public FOLDERFLAGS Flags { get; set; }

        public string EmptyText { get; set; }

        public int GroupSubsetCount { get; set; }

        public PropertyKey GroupByKey { get; set; }

        public ListSortDirection GroupByDirection { get; set; }

        public int HResult { get; set; }
    }
}

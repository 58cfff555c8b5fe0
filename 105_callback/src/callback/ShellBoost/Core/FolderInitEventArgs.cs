/*
 * Event data for initializing a folder from an ID list. The handler may replace the folder and
 * change the HResult supplied by the caller. It may also supply initialization and proxy cache
 * options, which stay null when left unset.
 */
using System;
using callback.ShellBoost.Core.WindowsShell;
using static callback.ShellBoost.Core.WindowsShell.ErrorCode;

namespace callback.ShellBoost.Core
{
    public sealed class FolderInitEventArgs : EventArgs
    {
        internal FolderInitEventArgs(ShellItemIdList idList, ShellFolder folder, int hresult)
        {
            IdList = idList;
            Folder = folder;
            HResult = hresult;
        }

        public ShellItemIdList IdList { get; }

        public ShellFolder Folder { get; set; }

        public int HResult { get; set; }

        public ShellFolderInitializationOptions? InitializeOptions { get; set; }

        public ProxyCacheOptions? ProxyCacheOptions { get; set; }
    }
}

using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.Ipc ;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;

namespace callback.ShellBoost.Core
{
    ///
    /// <summary>
    ///     Wraps a <see cref="WindowsShell.View"/> object.
    /// </summary>
    ///
    public sealed class ShellBoostView : WindowsShell.View
    {
        /// <summary>
        /// Private constructor, so instances come only from the GetView search below.
        /// </summary>
        private ShellBoostView(IShellView view, IShellBrowser browser, long cookie)
            : base(view, browser)
        {
            Cookie = cookie;
        }

        ///
        /// <summary>
        ///     Gets the file operation context cookie.
        /// </summary>
        ///
        /// <value>
        ///     The Shell context cookie.
        /// </value>
        ///
        /// <remarks>
        ///     <para>
        ///         This cookie can be used to track per-virtual-folder data
        ///         inside one process, or across processes.
        ///     </para>
        /// </remarks>
        ///
        public long Cookie { get; }

        private static ShellBoostView GetView(
            ShellItemIdList idList, long contextCookie, 
            Guid? folderId, int processId)
        {
            // The id list is copied into a native pointer for the comparison. The using block
            // disposes it when the search returns, so the pointer must not outlive this call.
            using (var pidl = new ComMemory(idList.CopyToPointer(), 0))
            {
                return GetView(pidl.Pointer, contextCookie, folderId, processId);
            }
        }

        /// <summary>
        /// Searches open Shell browser windows first. Only when none matches does it fall back to
        /// dialog windows.
        /// </summary>
        private static ShellBoostView GetView(
            IntPtr folderPidl, long contextCookie, Guid? folderId,
            int processId)
        {
		    // A zero cookie means there is no file operation context to match against.
		    if (contextCookie == 0) return null;
            // Fetch the Shell windows.
            dynamic shellWindows = DynamicComObject.Create(View.CLSID_ShellWindows, true);

            // Loop through the Shell windows to find the matching view.
            var count = shellWindows.Count;
            for (int i = 0; i < count; ++i)
            {
                var shWindow = (DynamicComObject)shellWindows.Item(i);
                if (shWindow == null) continue;

                var pvwSp = (ShellN.IServiceProvider)shWindow.NativeObject;
                if (pvwSp == null) continue;

                object objDirectShellView;
                // Reuses objDirectShellView as the out target. It is reassigned again by GetFolder
                // below.
                pvwSp.QueryService(
                    ShellN.Extensions.SID_STopLevelBrowser,
                    typeof(IShellBrowser).GUID,
                    out objDirectShellView);
                
                var shellBrowser = objDirectShellView as IShellBrowser;
                if (shellBrowser == null) continue;

                IShellView shellView;
                shellBrowser.QueryActiveShellView(out shellView);
                if (shellView == null) continue;

                var folderView = shellView as IFolderView;
                if (folderView == null) continue;

                // Gets the folder object actually shown by the active view of this window.
                folderView.GetFolder(
                    typeof(IShellFolder).GUID,
                    out objDirectShellView);

                var shellFolder = objDirectShellView as IShellFolder;
                if (shellFolder == null) continue;

                var pfd2 = shellFolder as IPersistFolder2;
                if (pfd2 == null) continue;

                IntPtr curFolderPidl;
                // GetCurFolder hands back a pointer the caller must free. The finally block frees
                // it on every path, including the continue taken on a mismatch.
                pfd2.GetCurFolder(out curFolderPidl);
                if (curFolderPidl == IntPtr.Zero) continue;
                try
                {
                    if (!curFolderPidl.ILIsEqual(folderPidl)) continue;
                }
                finally
                { 
                    Marshal.FreeCoTaskMem(curFolderPidl);
                }

			    // Folders that do not expose IPropertyStore cannot carry a cookie, so they are
			    // skipped.
			    var store = shellFolder as IPropertyStore;
			    if (store == null) continue;

			    var storeCookie = store.GetValue(PropertyStore.Cookie, 0L);
			    // The first match is by the cookie stored on the folder, the second by its view
			    // window handle.
			    if (storeCookie != 0 && CookieEquals(storeCookie))
				    return new ShellBoostView(shellView, shellBrowser, contextCookie);

			    var viewHwnd = store.GetValue(PropertyStore.ViewHwnd, 0L);
			    // Skips the handle test when it equals the stored cookie, since that value was
			    // just checked.
			    if (viewHwnd != 0 && viewHwnd != storeCookie && CookieEquals(viewHwnd))
			        return new ShellBoostView(shellView, shellBrowser, contextCookie);
            }

		    // The dialog fallback needs both a process ID and a folder ID. Otherwise no match is
		    // possible.
		    if (processId == 0 || !folderId.HasValue) return null;
		    foreach (var shView in DialogWindows)
		    {
			    var folder = shView.Folder;
			    if (folder == null || !folder.ClassId.HasValue) continue;
			    // A dialog matches when it is in the client process and shows a folder with the
			    // same class ID. Such views have no browser, so null is passed.
			    if (shView.ProcessId == processId && folderId.Value.Equals(folder.ClassId.Value)) 
			        return new ShellBoostView(shView._view, null, contextCookie);
		    }

		    return null;

            // Treats the cookie and the value as window handles. They match if equal or if either
            // is a parent window of the other.
            bool CookieEquals(long hwnd)
            {
                return contextCookie.Equals(hwnd)
                       || WindowsUtilities.IsParentWindow(
                           new IntPtr(contextCookie), new IntPtr(hwnd))
                       || WindowsUtilities.IsParentWindow(
                           new IntPtr(hwnd), new IntPtr(contextCookie));
            }
        }

        ///
        /// <summary>
        ///     Asynchronously gets a <see cref="ShellBoostView"/>
        ///     object that matches the given folder.
        /// </summary>
        ///
        /// <param name="idList">
        ///     An ID list of the folder viewed.
        /// </param>
        ///
        /// <param name="contextCookie">
        ///     The file operation context cookie.
        /// </param>
        ///
        /// <param name="folderId">
        ///     A folder ID that can be compared with other folder IDs. This is
        ///     usually the CLSID of an <see cref="IShellFolder" /> subclass.
        /// </param>
        ///
        /// <param name="processId">
        ///     The identifier of the client process, or zero if unknown.
        /// </param>    
        ///
        /// <returns>
        ///     A task that will hold a value of a reference to the 
        ///     <see cref="ShellBoostView"/> object with the given 
        ///     folder, or <c>null</c> if not found. Since the Shell requires 
        ///     tasks to be run on STA threads, the default thread pool
        ///     cannot be used to run the task and so a new STA thread 
        ///     will be spawned for each call until the task terminates.
        ///     This method always returns immediately and execution is
        ///     performed asynchronously.
        /// </returns>
        ///
        public static Task<ShellBoostView> GetFromContextAsync(
            ShellItemIdList idList, long contextCookie, Guid? folderId = null,
            int processId = 0)
        {
            if (idList == null) throw new ArgumentNullException(nameof(idList));
            // A zero cookie returns an already completed null task and spawns no STA thread.
            if (contextCookie == 0) return Task.FromResult((ShellBoostView) null);
            // Shell COM objects must be used from an STA thread, so the search runs on one.
            return TaskUtilities.EnsureSTAThreadTask(() => 
                GetView(idList, contextCookie, folderId, processId));
        }
    }
}

/*
 * Wraps a native shell browser for managed callers and exposes its active view, window, owning
 * process, status text and navigation. It is built from an IShellBrowser, or reached from an
 * IWebBrowser2 through the top-level browser service. When possible, the constructor also finds
 * the matching IWebBrowser2 through that service chain, and Quit depends on it.
 */
using System;
using System.ComponentModel;

namespace callback.ShellBoost.Core.WindowsShell
{
    public sealed class Browser
    {
        /// <summary>
        /// _browser is always set by the constructor. _webBrowser stays null when the service
        /// lookups fail.
        /// </summary>
        internal ShellN.IShellBrowser _browser;
        internal readonly ShellN.IWebBrowser2 _webBrowser;

        /// <summary>
        /// Tries the inputs in order: an existing Browser is returned as is, then a direct
        /// IShellBrowser is wrapped. An IWebBrowser2 is asked for its top-level shell browser. Any
        /// other input gives null.
        /// </summary>
        public static Browser FromNativeObject(object obj)
        {
            var browser = obj as Browser;
            if (browser != null)
                return browser;

            var legacy = obj as ShellN.IShellBrowser;
            if (legacy != null)
                return new Browser(legacy);

            var web = obj as ShellN.IWebBrowser2;
            if (web != null)
            {
                var sp = (ShellN.IServiceProvider)web;
                if (sp == null)
                    return null;

                // The HRESULT is ignored; if no shell browser comes back, the method falls through
                // to null.
                sp.QueryService(ShellN.Extensions.SID_STopLevelBrowser, typeof(ShellN.IShellBrowser).GUID, out object service);
                legacy = service as ShellN.IShellBrowser;
                if (legacy != null)
                    return new Browser(legacy);
            }

            return null;
        }

        /// <summary>
        /// Asks the view's service provider for the top-level browser, and returns null when the
        /// service is not an IShellBrowser.
        /// </summary>
        internal static ShellN.IShellBrowser FromView(ShellN.IShellView view)
        {
            var sp = (ShellN.IServiceProvider)view;
            if (sp == null)
                return null;

            sp.QueryService(ShellN.Extensions.SID_STopLevelBrowser, typeof(ShellN.IShellBrowser).GUID, out object result);
            return result as ShellN.IShellBrowser;
        }

        internal Browser(ShellN.IShellBrowser browser)
        {
            // The process is loaded lazily from ProcessId, so nothing is resolved until Process is
            // first read.
            _process = new Lazy<System.Diagnostics.Process>(() => ShellContext.LoadProcess(ProcessId));
            _browser = browser;

            var sp = browser as ShellN.IServiceProvider;
            if (sp != null)
            {
                // Uses two hops. First the top-level service provider is fetched, then it is asked
                // for the IWebBrowserApp service as IWebBrowser2. If either hop yields nothing,
                // _webBrowser stays null.
                sp.QueryService(ShellN.Extensions.SID_STopLevelBrowser, typeof(ShellN.IServiceProvider).GUID, out object result);
                var sp2 = result as ShellN.IServiceProvider;
                if (sp2 != null)
                {
                    sp2.QueryService(typeof(ShellN.IWebBrowserApp).GUID, typeof(ShellN.IWebBrowser2).GUID, out object service);
                    _webBrowser = service as ShellN.IWebBrowser2;
                }
            }
        }

        [Browsable(false)]
        public object NativeObject { get { return _browser; } }
        [Browsable(false)]
        public object NativeIDispatchObject { get { return _webBrowser; } }

        public int ProcessId
        {
            get
            {
                // Resolution order: an explicitly set id first, then the active view's id, then
                // the process that owns the browser window.
                if (_processId != 0)
                    return _processId;

                var view = View;
                if (view != null && view.ProcessId != 0)
                    return view.ProcessId;

                return Utilities.WindowsUtilities.GetWindowProcessId(Hwnd);
            }
            internal set
            {
                if (_processId == value)
                    return;

                // Recreates the Lazy so a process already loaded for the old id is not returned
                // for the new one.
                _processId = value;
                _process = new Lazy<System.Diagnostics.Process>(() => ShellContext.LoadProcess(ProcessId));
            }
        }

        private Lazy<System.Diagnostics.Process> _process;
        private int _processId;

        public System.Diagnostics.Process Process
        {
            get
            {
                var result = _process.Value;
                if (result == null)
                {
                    // Falls back to the active view's process when loading by id gives null.
                    result = View?.Process;
                }
                return result;
            }
        }

        [ShellBrowsable("ObjectEditor")]
        public View View
        {
            get
            {
                // Queries the active view on every access, so the result follows navigation and is
                // not cached.
                _browser.QueryActiveShellView(out ShellN.IShellView view);
                return WindowsShell.View.FromNativeObject(view);
            }
        }

        public IntPtr Hwnd
        {
            get
            {
                // The HRESULT is ignored; on failure the returned handle is whatever GetWindow
                // left in hwnd.
                _browser.GetWindow(out IntPtr hwnd);
                return hwnd;
            }
        }

        public int Quit(bool throwOnError = true)
        {
            // Returns 0 without doing anything when no IWebBrowser2 was found.
            if (_webBrowser == null)
                return 0;

            return _webBrowser.Quit().ThrowOnError(throwOnError);
        }

        public int SetStatusText(string text, bool throwOnError = true)
        {
            return _browser.SetStatusTextSB(text).ThrowOnError(throwOnError);
        }

        public IntPtr GetControlHwnd(FCW id, bool throwOnError = true)
        {
            _browser.GetControlWindow(id, out IntPtr hwnd).ThrowOnError(throwOnError);
            return hwnd;
        }

        public int BrowseTo(Item item, SBSP flags = SBSP.SBSP_DEFBROWSER, bool throwOnError = true)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // The pidl memory is released when the using block ends, after BrowseObject has
            // returned.
            using (var memory = item.GetPidl(throwOnError))
            {
                var hr = _browser.BrowseObject(memory.Pointer, flags);
                return hr.ThrowOnError(throwOnError);
            }
        }

        public int BrowseTo(IWithIdList item, SBSP flags = SBSP.SBSP_DEFBROWSER, bool throwOnError = true)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            return BrowseTo(item.IdList, flags, throwOnError);
        }

        public int BrowseTo(ShellItemIdList idList, SBSP flags = SBSP.SBSP_DEFBROWSER, bool throwOnError = true)
        {
            if (idList == null)
                throw new ArgumentNullException(nameof(idList));

            // CopyToPointer makes a native copy of the id list, which ComMemory releases after the
            // call.
            using (var memory = new ShellN.ComMemory(idList.CopyToPointer(), 0))
            {
                var hr = _browser.BrowseObject(memory.Pointer, flags);
                return hr.ThrowOnError(throwOnError);
            }
        }

        public int BrowseTo(IntPtr pidl, SBSP flags = SBSP.SBSP_DEFBROWSER, bool throwOnError = true)
        {
            // A zero pidl is rejected. Any other pointer is passed to BrowseObject as is and is
            // not freed here.
            if (pidl == IntPtr.Zero)
                throw new ArgumentException(null, nameof(pidl));

            return _browser.BrowseObject(pidl, flags).ThrowOnError(throwOnError);
        }

        public override string ToString()
        {
            // Queries the window handle on each call.
            return Hwnd.ToString();
        }
    }
}

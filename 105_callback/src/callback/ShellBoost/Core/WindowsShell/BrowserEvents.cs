using System;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// Provides OLE container events from a web browser.
    /// </summary>
    public sealed class BrowserEvents : DispatchEvents
    {
        #region DBGID_WebBrowser Dispids

        /// <summary>
        /// Dispatch identifiers of the browser event interface; only the ones matched in OnEvent
        /// raise a public event here, the rest are listed for reference.
        /// </summary>
        private const Int32 DISPID_BEFORENAVIGATE = 100;
        private const Int32 DISPID_NAVIGATECOMPLETE = 101;
        private const Int32 DISPID_STATUSTEXTCHANGE = 102;
        private const Int32 DISPID_QUIT = 103;
        private const Int32 DISPID_DOWNLOADCOMPLETE = 104;
        private const Int32 DISPID_COMMANDSTATECHANGE = 105;
        private const Int32 DISPID_DOWNLOADBEGIN = 106;
        private const Int32 DISPID_NEWWINDOW = 107;
        private const Int32 DISPID_PROGRESSCHANGE = 108;
        private const Int32 DISPID_WINDOWMOVE = 109;
        private const Int32 DISPID_WINDOWRESIZE = 110;
        private const Int32 DISPID_WINDOWACTIVATE = 111;
        private const Int32 DISPID_PROPERTYCHANGE = 112;
        private const Int32 DISPID_TITLECHANGE = 113;
        private const Int32 DISPID_TITLEICONCHANGE = 114;
        private const Int32 DISPID_FRAMEBEFORENAVIGATE = 200;
        private const Int32 DISPID_FRAMENAVIGATECOMPLETE = 201;
        private const Int32 DISPID_FRAMENEWWINDOW = 204;
        private const Int32 DISPID_BEFORENAVIGATE2 = 250;
        private const Int32 DISPID_NEWWINDOW2 = 251;
        private const Int32 DISPID_NAVIGATECOMPLETE2 = 252;
        private const Int32 DISPID_ONQUIT = 253;
        private const Int32 DISPID_ONVISIBLE = 254;
        private const Int32 DISPID_ONTOOLBAR = 255;
        private const Int32 DISPID_ONMENUBAR = 256;
        private const Int32 DISPID_ONSTATUSBAR = 257;
        private const Int32 DISPID_ONFULLSCREEN = 258;
        private const Int32 DISPID_DOCUMENTCOMPLETE = 259;
        private const Int32 DISPID_ONTHEATERMODE = 260;
        private const Int32 DISPID_ONADDRESSBAR = 261;
        private const Int32 DISPID_WINDOWSETRESIZABLE = 262;
        private const Int32 DISPID_WINDOWCLOSING = 263;
        private const Int32 DISPID_WINDOWSETLEFT = 264;
        private const Int32 DISPID_WINDOWSETTOP = 265;
        private const Int32 DISPID_WINDOWSETWIDTH = 266;
        private const Int32 DISPID_WINDOWSETHEIGHT = 267;
        private const Int32 DISPID_CLIENTTOHOSTWINDOW = 268;
        private const Int32 DISPID_SETSECURELOCKICON = 269;
        private const Int32 DISPID_FILEDOWNLOAD = 270;
        private const Int32 DISPID_NAVIGATEERROR = 271;
        private const Int32 DISPID_PRIVACYIMPACTEDSTATECHANGE = 272;
        private const Int32 DISPID_NEWWINDOW3 = 273;
        private const Int32 DISPID_VIEWUPDATE = 281;
        private const Int32 DISPID_SETPHISHINGFILTERSTATUS = 282;
        private const Int32 DISPID_WINDOWSTATECHANGED = 283;
        private const Int32 DISPID_NEWPROCESS = 284;
        private const Int32 DISPID_THIRDPARTYURLBLOCKED = 285;
        private const Int32 DISPID_REDIRECTXDOMAINBLOCKED = 286;
        private const Int32 DISPID_WEBWORKERSTARTED = 288;
        private const Int32 DISPID_WEBWORKERFINISHED = 289;
        private const Int32 DISPID_BEFORESCRIPTEXECUTE = 290;

        #endregion DBGID_WebBrowser Dispids
        #region DIID_DWebBrowserEvents2 Dispids

        /// <summary>
        /// Interface identifier of DWebBrowserEvents2 passed to the base class, which uses it to
        /// subscribe to the browser's connection point.
        /// </summary>
        private static Guid DIID_DWebBrowserEvents2 = new Guid("34a715a0-6587-11d0-924a-0020afc7ac4d");

        #endregion DIID_DWebBrowserEvents2 Dispids


        /// <summary>
        /// Occurs when a download operation has finished.
        /// </summary>
        public event EventHandler<DispatchEventArgs> DownloadComplete;

        /// <summary>
        /// Occurs when the enabled state of a command has changed.
        /// </summary>
        public event EventHandler<DispatchEventArgs> CommandStateChange;

        /// <summary>
        /// Occurs when a download operation is beginning, which allows the client to update its user interface.
        /// </summary>
        public event EventHandler<DispatchEventArgs> DownloadBegin;

        /// <summary>
        /// Occurs when a browser object's download progress is updated.
        /// </summary>
        public event EventHandler<DispatchEventArgs> ProgressChange;

        /// <summary>
        /// Occurs when the browser window title has changed, which allows the container to customize its user interface.
        /// </summary>
        public event EventHandler<DispatchEventArgs> TitleChange;

        /// <summary>
        /// Occurs when the browser object has successfully navigated to a new location.
        /// </summary>
        public event EventHandler<DispatchEventArgs> NavigateComplete2;

        /// <summary>
        /// Fires when Internet Explorer is about to quit. Containers should use this event to evaluate whether to allow the object to close.
        /// </summary>
        public event EventHandler<DispatchEventArgs> OnQuit;

        /// <summary>
        /// Occurs once a document and all its resources are fully loaded.
        /// </summary>
        public event EventHandler<DispatchEventArgs> DocumentComplete;

        /// <summary>
        /// Occurs when a view has changed, which allows the container to update the user interface.
        /// </summary>
        public event EventHandler<DispatchEventArgs> ViewUpdate;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserEvents"/> class.
        /// </summary>
        /// <param name="browser">The explorer.</param>
        public BrowserEvents(Browser browser)
            : this(GetBrowser(browser))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserEvents"/> class.
        /// </summary>
        /// <param name="browser">The explorer.</param>
        public BrowserEvents(Object browser)
            : this(GetBrowser(browser))
        { }

        /// <summary>
        /// Accepts either a Browser wrapper or a raw IWebBrowser2, unwrapping the wrapper to its
        /// native browser; null throws ArgumentNullException and any other type throws
        /// ArgumentException.
        /// </summary>
        private static ShellN.IWebBrowser2 GetBrowser(Object view)
        {
            if (view == null) throw new ArgumentNullException("view");
            var iese = view as Browser;
            if (iese != null) return iese._webBrowser;
            var webBrowser = view as ShellN.IWebBrowser2;
            if (webBrowser == null) throw new ArgumentException(null, "view");
            return webBrowser;
        }

        /// <summary>
        /// Both public constructors end here so the base class always receives a native
        /// IWebBrowser2, never a Browser wrapper.
        /// </summary>
        private BrowserEvents(ShellN.IWebBrowser2 browser)
            : base(DIID_DWebBrowserEvents2, browser)
        {
            // Browser is built from the same native object the base class subscribed to, so event
            // handlers and this property refer to one browser.
            this.Browser = WindowsShell.Browser.FromNativeObject(browser);
        }

        /// <summary>
        /// Gets the associated web browser.
        /// </summary>
        public Browser Browser { get; }



        /// <summary>
        /// Processes the event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected override void OnEvent(Object sender, DispatchEventArgs e)
        {
            // The base handler runs first for every dispid, including those with no matching
            // public event below.
            base.OnEvent(sender, e);
            // Dispids not listed in this switch are ignored after the base call; adding an event
            // means adding both a case and an event field.
            switch (e.DispId)
            {
                // OnQuit is raised for DISPID_ONQUIT (253), not for the older DISPID_QUIT (103).
                case DISPID_ONQUIT: // Fires when Internet Explorer is about to quit. Containers should use this event to evaluate whether to allow the object to close.
                    OnQuit?.Invoke(this, e);
                    break;
                case DISPID_DOWNLOADCOMPLETE:       // Occurs when a download operation has finished.
                    DownloadComplete?.Invoke(this, e);
                    break;
                case DISPID_COMMANDSTATECHANGE:     // Occurs when the enabled state of a command has changed.
                    CommandStateChange?.Invoke(this, e);
                    break;
                case DISPID_DOWNLOADBEGIN:          // Occurs when a download operation is beginning, which allows the client to update its user interface.
                    DownloadBegin?.Invoke(this, e);
                    break;
                case DISPID_PROGRESSCHANGE:         // Occurs when a browser object's download progress is updated.
                    ProgressChange?.Invoke(this, e);
                    break;
                case DISPID_TITLECHANGE:            // Occurs when the browser window title has changed, which allows the container to customize its user interface.
                    TitleChange?.Invoke(this, e);
                    break;
                // Only the version 2 navigation dispid is mapped; DISPID_NAVIGATECOMPLETE (101)
                // raises nothing.
                case DISPID_NAVIGATECOMPLETE2:      // Occurs when the browser object has successfully navigated to a new location.
                    NavigateComplete2?.Invoke(this, e);
                    break;
                case DISPID_DOCUMENTCOMPLETE:       // Occurs once a document and all its resources are fully loaded.
                    DocumentComplete?.Invoke(this, e);
                    break;
                case DISPID_VIEWUPDATE:             // Occurs when a view has changed, which allows the container to update the user interface.
                    ViewUpdate?.Invoke(this, e);
                    break;
            }
        }
    }
}

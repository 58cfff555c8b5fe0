using System;
using System.Windows;

namespace JALVIREX.PresentationFramework
{
    /// <summary>
    /// Singleton class in charge to to manage the current application main window and provide useful properties to determine when it has been instantiated within the application and showed.
    /// Perform Window and app initialization and use this class everywhere the current main window must be specified in the project.
    /// It is used frequently by the dialog framework to specify the Owner of each dialog window on specified by the viewmodel.
    /// </summary>
    public class WindowsManager
    {
        #region Singleton
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so concurrent first reads of Instance
        /// still share one object.
        /// </summary>
        private static readonly Lazy<WindowsManager> _lazy = new Lazy<WindowsManager>(() => { return new WindowsManager(); });
        #endregion

        private WindowsManager() { }


        /// <summary>
        /// Gets the Singleton instance of this class. 
        /// </summary>
        public static WindowsManager Instance
        {
            get { return _lazy.Value; }
        }

        /// <summary>
        /// Gets a value indicating whether the singleton service is initialized.
        /// </summary>
        public bool Initialized
        {
            get; private set;
        }

        /// <summary>
        /// Gets the current Application main window.
        /// </summary>
        public Window AppMainWindow
        {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the name of the DevExx theme to apply to new dialogs by default.
        /// </summary>
        public string AppDefaultThemeName
        {
            get; set;
        }

        /// <summary>
        /// Sets the current application main window to the specified object.
        /// </summary>
        /// <param name="appMainWindow">THe application main window to register in the Singleton instance.</param>
        public void Initialize(Window appMainWindow)
        {
            // Application.Current must exist, so call this after the WPF Application has been
            // created. Calling it again replaces the stored window.
            AppMainWindow = appMainWindow ?? throw new ArgumentNullException("appMainWindow");
            // With this mode the application shuts down when its main window closes, even if other
            // dialogs are still open.
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            Initialized = true;
        }
    }
}

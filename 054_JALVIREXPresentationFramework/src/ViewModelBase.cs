using System;
using Autodesk.PresentationCore;

namespace JALVIREX.PresentationFramework
{
    /// <summary>
    /// Base view model. It holds progress-spinner state for binding and a link back to its view.
    /// DialogService calls its hooks: Initialize on load, then OnViewClosing and Dispose on close.
    /// </summary>
    public abstract class ViewModelBase : NotifyPropertyChangedAbstractBase, IViewModel, IDisposable
    {
        /// <summary>
        /// Indicates whether the view model is disposed.
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// The Text with the Spinner UI when ProgressIndicator is rendered.
        /// </summary>
        private string m_SpinnerText;
        /// <summary>
        /// Gets or sets a value indicating whether show the progress indicator or not, if yes, set whether also render or not the text.
        /// </summary>
        private bool m_ShowProgress;
        /// <summary>
        /// Gets or sets a value indicating whether render or not the string within the progress indicator.
        /// </summary>
        private bool m_ShowSpinnerText;
        /// <summary>
        /// The View object containing this view model to use at shutdown
        /// </summary>
        private IView m_ParentView;

        #region Fields
        /// <summary>
        /// Gets or sets the name to display within the progress indicator.
        /// </summary>
        public string SpinnerText
        {
            get { return m_SpinnerText; }
            // Each setter raises PropertyChanged on every assignment, even when the value is
            // unchanged.
            set
            {
                m_SpinnerText = value;
                FirePropertyChanged("SpinnerText");
            }
        }
        /// <summary>
        /// Determines whether a progress display should be showed.
        /// When set to true, disable all Window controls to avoid conflicts with run progress, except the progress itself.
        /// </summary>
        public bool ShowProgress
        {
            get { return m_ShowProgress; }
            set
            {
                m_ShowProgress = value;
                FirePropertyChanged("ShowProgress");
            }
        }
        /// <summary>
        /// Determines whether a progress display should show its label.
        /// </summary>
        public bool ShowSpinnerText
        {
            get { return m_ShowSpinnerText; }
            set
            {
                m_ShowSpinnerText = value;
                FirePropertyChanged("ShowSpinnerText");
            }
        }
        /// <summary>
        /// The parent view object that will close once the user reaches the viewmodel OnClosed handler
        /// </summary>
        public IView ParentView
        {
            get { return m_ParentView; }
        }

        /// <summary>
        /// Called from ViewBase.SetDataContext. A view model placed in a second view ends up
        /// pointing at the last one.
        /// </summary>
        public void SetParentView(IView parentView)
        {
            m_ParentView = parentView ?? throw new ArgumentNullException("parentView");
        }
        #endregion

        #region Events
        public event EventHandler ViewClose;
        #endregion

        #region Methods

        /// <summary>
        /// Raises ViewClose for whoever listens, and does nothing when there is no subscriber.
        /// DialogService subscribes only after Initialize has returned or thrown.
        /// </summary>
        protected void CloseView()
        {
            if (ViewClose != null)
            {
                ViewClose(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Perform logic when the user first gets control on the dialog window this viewmodel is attached from and is about closing it.
        /// </summary>
        /// <param name="args"></param>
        public virtual void OnViewClosing(ViewCloseEventArgs args) { }

        /// <summary>
        /// Performs logic to handle exceptions and display the errors to user.
        /// </summary>
        /// <param name="ex">The exception to display to user.</param>
        protected virtual void HandleException(Exception ex)
        {
            // Default exception handling is to show an error dialog.
            // Derived ViewModels can override this with any specific logic.
            Services.MessageBoxService.ShowError(ex);
        }

        /// <summary>
        /// Overload for errors that have no exception object. Its default behavior matches the
        /// overload above.
        /// </summary>
        protected virtual void HandleException(string exMsg)
        {
            // Default exception handling is to show an error dialog.
            // Derived ViewModels can override this with any specific logic.
            Services.MessageBoxService.ShowError(exMsg);
        }

        /// <summary>
        /// Initializes all data used by the view model.
        /// </summary>
        public virtual void Initialize() { }

        #endregion

        #region Memory management
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~ViewModelBase()
        {
            this.Dispose(false);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
            }
        }
        #endregion

        #region Progress Indicator Methods

        /// <summary>
        /// Enables the ProgressIndicator feature with no string within it.
        /// </summary>
        protected virtual void ShowProgressIndicator()
        {
            // Still turns the label on, with an empty string as its text.
            ShowProgressIndicator(string.Empty);
        }

        /// <summary>
        /// Enables the ProgressIndicator feature with the specified string in it.
        /// </summary>
        /// <param name="progressText">The string to show within the progress indicator.</param>
        protected virtual void ShowProgressIndicator(string progressText)
        {
            // The text is set before the flags, so the label already holds the new text when the
            // spinner becomes visible.
            SpinnerText = progressText;
            ShowSpinnerText = true;
            ShowProgress = true;
        }
        /// <summary>
        /// Hides the ProgressIndicator feature.
        /// </summary>
        protected virtual void HideProgressIndicator()
        {
            // Clears the text and resets both flags. Calling this when nothing is shown only
            // raises the change notifications again.
            SpinnerText = string.Empty;
            ShowSpinnerText = false;
            ShowProgress = false;
        }

        #endregion
    

    }
}

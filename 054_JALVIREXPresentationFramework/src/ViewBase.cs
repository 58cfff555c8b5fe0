/*
 * Abstract WPF user control base for views shown by the dialog service: it stores the window
 * hosting it and links a view model both ways, handing the model a reference to this view and
 * making it the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JALVIREX.PresentationFramework
{
    public abstract class ViewBase : UserControl, IView, IDisposable
    {
        /// <summary>
        /// Indicates whether the view is disposed.
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// Top level owner window.
        /// </summary>
        private Window m_OwnerWindow;

        public Window ParentWindow
        {
            get
            {
                return m_OwnerWindow;
            }
        }

        #region Memory management
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~ViewBase()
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

        public void SetDataContext(IViewModel dataContext)
        {
            if (dataContext == null)
            {
                throw new ArgumentNullException("dataContext");
            }
            // The view model receives this view before becoming the DataContext; a null model
            // throws before either step.
            dataContext.SetParentView(this);
            this.DataContext = dataContext;
        }
        public void SetParentWindow(Window owner)
        {
            m_OwnerWindow = owner ?? throw new ArgumentNullException("owner");
        }
        /// <summary>
        /// Explicit IView member that reads through to the inherited WPF DataContext, whatever was
        /// set there.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return (this.DataContext);
            }
        }
    }
}

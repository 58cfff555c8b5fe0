using System;

namespace JALVIREX.PresentationFramework
{
    /// <summary>
    /// Event data for the ViewClose event.
    /// </summary>
    public class ViewCloseEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the view model must cancel attempts from the UI to close the View in a logical way.
        /// </summary>
        public bool Cancel { get; set; }

        #region Constructors
        /// <summary>
        /// Cancel starts false, so the close goes ahead unless a handler sets it.
        /// </summary>
        public ViewCloseEventArgs() { }
        #endregion
    }
}

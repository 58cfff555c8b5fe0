using System;
using System.Windows.Forms;

namespace JALVIREX.PresentationFramework.Utils
{
    /// <summary>
    /// This object serves as a container for a winforms window handle
    /// used to host dialogs in wpf controls so that their parent window
    /// can be a winforms control.
    /// </summary>
    public class OldWindow : IWin32Window
    {
        /// <summary>
        /// The raw window handle is kept as given. It isn't checked, and this object neither owns
        /// nor releases it.
        /// </summary>
        IntPtr _handle;

        /// <summary>
        /// Create an instance of this helper object.
        /// </summary>
        /// <param name="handle">The winforms window handle.</param>
        public OldWindow(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Gets the nes handle value.
        /// </summary>
        IntPtr IWin32Window.Handle
        {
            // Explicit implementation, so the handle is reachable only through IWin32Window, which
            // is how Windows Forms owner parameters read it.
            get { return _handle; }
        }
    }
}

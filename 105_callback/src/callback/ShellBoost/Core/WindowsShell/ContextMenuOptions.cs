using System;
using System.Drawing;
using System.Windows.Forms;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// Settings read when a context menu is queried, shown with TrackPopupMenu and invoked; the
    /// defaults are fixed at construction.
    /// </summary>
    public class ContextMenuOptions
    {
        public ContextMenuOptions()
        {
            this.InvokeCommandShow = SW.SW_SHOWNORMAL;

            // The popup position is captured once from the mouse position at construction, not
            // when the menu is shown, so create the options right before use or set X and Y
            // explicitly.
            Point p = Control.MousePosition;
            this.TrackPopupMenuX = p.X;
            this.TrackPopupMenuY = p.Y;
            this.QueryContextMenuFlags = CMF.CMF_NORMAL;
        }

        /// <summary>
        /// this is to *tell* the IContextMenu what to insert, and doesn't mean that it puts all of these into the menu.
        /// default CMF_NORMAL.
        /// </summary>
        public virtual CMF QueryContextMenuFlags { get; set; }

        public virtual object Site { get; set; }

        public virtual IntPtr Hwnd { get; set; }

        public virtual TPM TrackPopupMenuFlags { get; set; }

        public virtual Int32 TrackPopupMenuX { get; set; }

        public virtual Int32 TrackPopupMenuY { get; set; }

        public virtual CMIC_MASK InvokeCommandFlags { get; set; }

        public virtual Nullable<POINT> InvokeCommandPoint { get; set; }

        public virtual SW InvokeCommandShow { get; set; }

        /// <summary>
        /// default false
        /// </summary>
        public virtual Boolean ExtractMenu { get; set; }
    }
}

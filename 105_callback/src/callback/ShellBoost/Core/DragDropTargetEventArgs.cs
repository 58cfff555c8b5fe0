/*
 * Event data for a drag-and-drop notification on a shell item. It carries the drop position, key
 * state, allowed effects and window, plus an Effect and an HResult that the handler sets. Raw
 * clipboard formats added through IDataObjectFormats collect in a map keyed by format number. That
 * works only until an on-demand data object is attached; after that, adding a format throws.
 * Attaching one also hands it to the ShellDataObject created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using static callback.ShellBoost.Core.WindowsShell.ErrorCode;

namespace callback.ShellBoost.Core
{
    public sealed class DragDropTargetEventArgs : EventArgs, IDataObjectFormats
    {
        private OnDemandDataObject _onDemandDataObject;

        /// <summary>
        /// Keyed by clipboard format number; written only through the explicit SetFormat below.
        /// </summary>
        internal readonly Dictionary<int, byte[]> _formats = new Dictionary<int, byte[]>();

        internal DragDropTargetEventArgs(DragDropTargetEventType type, ShellItem item)
        {
            Type = type;
            Item = item;
            DataObject = new ShellDataObject();
        }

        void IDataObjectFormats.SetFormat(int format, byte[] bytes)
        {
            // Once OnDemandDataObject has been assigned, this path always throws.
            if (_onDemandDataObject != null)
                throw new ShellBoostException("SHB0045: You cannot add format(s) to an OnDemandDataObject using this method.");

            // A second write for the same format number replaces the earlier bytes.
            _formats[format] = bytes;
        }

        public DragDropTargetEventType Type { get; }

        public ShellItem Item { get; }

        public ShellDataObject DataObject { get; }

        public OnDemandDataObject OnDemandDataObject
        {
            get { return _onDemandDataObject; }
            internal set
            {
                _onDemandDataObject = value;
                // Mirrors the value into DataObject so both expose the same on-demand source.
                DataObject._onDemandDataObject = value;
            }
        }

        public int KeyState { get; internal set; }

        public bool StreamsAreRealized { get; internal set; }

        public int BufferSize { get; internal set; }

        public int X { get; internal set; }

        public int Y { get; internal set; }

        public DragDropEffects AllowedEffect { get; internal set; }

        public IntPtr Hwnd { get; internal set; }

        public DragDropEffects Effect { get; set; }

        public int HResult { get; set; }
    }
}

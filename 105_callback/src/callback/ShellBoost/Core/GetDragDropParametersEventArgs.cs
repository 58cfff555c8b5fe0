/*
 * Event data that lets a handler choose drag-and-drop stream parameters for a folder. Each setter
 * raises the internal _changed flag only when the value actually differs.
 */
using System;

namespace callback.ShellBoost.Core
{
    public sealed class GetDragDropParametersEventArgs : EventArgs
    {
        private bool _streamsAreRealized;

        private int _bufferSize;

        /// <summary>
        /// Stays false while both values remain at their defaults of false and 0 or are reassigned
        /// unchanged. It is never reset within this class.
        /// </summary>
        internal bool _changed;

        internal GetDragDropParametersEventArgs(ShellFolder folder, DragDropTargetEventType type)
        {
            Folder = folder;
            Type = type;
        }

        public ShellFolder Folder { get; }

        public DragDropTargetEventType Type { get; }

        public bool StreamsAreRealized
        {
            get => _streamsAreRealized;
            set
            {
                if (_streamsAreRealized == value)
                    return;

                _streamsAreRealized = value;
                _changed = true;
            }
        }

        public int BufferSize
        {
            get => _bufferSize;
            set
            {
                if (_bufferSize == value)
                    return;

                _bufferSize = value;
                _changed = true;
            }
        }
    }
}

using System;
using System.IO;

namespace Melvitia.VirtualFileSystem.Contracts.Events
{
    /// <summary>A folder monitor lost change events (its buffer overflowed), so the folder needs a rescan.</summary>
    public sealed class BufferOverflowEventArgs : EventArgs
    {
        public BufferOverflowEventArgs(string monitoredPath, InternalBufferOverflowException exception)
        {
            MonitoredPath = monitoredPath;
            Exception = exception;
        }

        public string MonitoredPath { get; }

        public InternalBufferOverflowException Exception { get; }
    }
}

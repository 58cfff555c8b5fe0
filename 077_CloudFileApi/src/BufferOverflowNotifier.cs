/*
 * Raises the BufferOverflow event to its subscribers when code in this assembly calls
 * NotifyBufferOverflow; with no subscribers the call does nothing.
 */
using System;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Events;

namespace CloudFileApi;

internal sealed class BufferOverflowNotifier : IBufferOverflowNotifier
{
    public event EventHandler<BufferOverflowEventArgs>? BufferOverflow;

    internal void NotifyBufferOverflow(BufferOverflowEventArgs e)
        => BufferOverflow?.Invoke(this, e);
}

using System;
using Melvitia.VirtualFileSystem.Contracts.Events;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>Passes folder monitors' buffer overflows on to whoever rescans.</summary>
    public interface IBufferOverflowNotifier
    {
        event EventHandler<BufferOverflowEventArgs>? BufferOverflow;
    }
}

using System;
using System.Threading;

namespace Melvitia.Common.Utilities.Synchronization;

public sealed class LockedResource<T> : ILockedResource<T>
{
    private IDisposable? _held;

    public LockedResource(T resource, IDisposable held)
    {
        Resource = resource;
        _held = held;
    }

    public T Resource { get; }

    public void Dispose() => Interlocked.Exchange(ref _held, null)?.Dispose();
}

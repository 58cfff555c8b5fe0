using System;

namespace Melvitia.Common.Utilities.Synchronization;

/// <summary>A resource held under a lock; disposing releases the lock.</summary>
public interface ILockedResource<out T> : IDisposable
{
    T Resource { get; }
}

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Synchronization;

/// <summary>
/// Hands out a resource only while holding one lock, so one caller at a time has it. The resource
/// is made by a function that gets the held lock, and so may tie its own lifetime to it.
/// </summary>
public sealed class ResourceLocker<T> : IResourceLocker<T>
{
    private readonly IAsyncLock _lock;
    private readonly Func<IDisposable, T> _getResourceOnLock;
    private readonly string _name;

    public ResourceLocker(IAsyncLock asyncLock, Func<IDisposable, T> getResourceOnLock, string name)
    {
        _lock = asyncLock ?? throw new ArgumentNullException(nameof(asyncLock));
        _getResourceOnLock = getResourceOnLock ?? throw new ArgumentNullException(nameof(getResourceOnLock));
        _name = name;
    }

    public ILockedResource<T> Lock(CancellationToken ct, [CallerMemberName] string callerMemberName = null!)
        => Wrap(_lock.Lock(ct), callerMemberName);

    public async Task<ILockedResource<T>> LockAsync(CancellationToken ct, [CallerMemberName] string callerMemberName = null!)
        => Wrap(await _lock.LockAsync(ct).ConfigureAwait(false), callerMemberName);

    private ILockedResource<T> Wrap(IDisposable held, string callerMemberName)
    {
        try
        {
            Trace.WriteLine($"{_name} locked by {callerMemberName}");
            return new LockedResource<T>(_getResourceOnLock(held), held);
        }
        catch
        {
            held.Dispose();
            throw;
        }
    }
}

using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Synchronization;

public interface IResourceLocker<T>
{
    ILockedResource<T> Lock(CancellationToken ct, [CallerMemberName] string callerMemberName = null!);

    Task<ILockedResource<T>> LockAsync(CancellationToken ct, [CallerMemberName] string callerMemberName = null!);
}

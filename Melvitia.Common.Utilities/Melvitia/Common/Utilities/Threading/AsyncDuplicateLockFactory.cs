using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Threading;

public sealed class AsyncDuplicateLockFactory : IAsyncDuplicateLockFactory
{
    public IAsyncDuplicateLock<T> CreateAsyncDuplicateLock<T>() => new AsyncDuplicateLock<T>();
}

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAsyncDuplicateLockFactory
{
    IAsyncDuplicateLock<T> CreateAsyncDuplicateLock<T>();
}

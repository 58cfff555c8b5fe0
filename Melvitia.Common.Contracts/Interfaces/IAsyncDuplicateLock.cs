using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAsyncDuplicateLock<T>
{
    /// <summary>Waits until no one else holds the lock for <paramref name="key"/>, then takes it.</summary>
    Task LockAsync(T key);

    void Release(T key);
}

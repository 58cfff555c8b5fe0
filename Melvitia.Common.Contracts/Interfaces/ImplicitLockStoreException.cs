using System;
using Melvitia.Common.Contracts.Storage;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A failure of the store that keeps the implicit locks.</summary>
[Serializable]
public class ImplicitLockStoreException : StorageException
{
    public ImplicitLockStoreException(string message, Exception? innerException, bool isRetryable)
        : base(message, innerException, isRetryable)
    {
    }
}

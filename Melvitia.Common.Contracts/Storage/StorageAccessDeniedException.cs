using System;

namespace Melvitia.Common.Contracts.Storage;

/// <summary>A local store could not be opened or written because access to its files was denied; trying again won't help.</summary>
[Serializable]
public class StorageAccessDeniedException : StorageException
{
    public StorageAccessDeniedException(string message, Exception? innerException)
        : base(message, innerException, isRetryable: false)
    {
    }
}

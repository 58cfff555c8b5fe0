using System;

namespace Melvitia.Common.Contracts.Storage;

/// <summary>A failure of a local store; <see cref="IsRetryable"/> says whether trying again may succeed.</summary>
[Serializable]
public class StorageException : Exception
{
    public StorageException(string message)
        : base(message)
    {
    }

    public StorageException(string message, Exception? innerException, bool isRetryable)
        : base(message, innerException)
    {
        IsRetryable = isRetryable;
    }

    public bool IsRetryable { get; }
}

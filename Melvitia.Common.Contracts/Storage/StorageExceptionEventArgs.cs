using System;

namespace Melvitia.Common.Contracts.Storage;

/// <summary>Tells listeners that a store failed; a listener may allow the operation to be retried.</summary>
public class StorageExceptionEventArgs : EventArgs
{
    public StorageExceptionEventArgs(StorageException exception)
    {
        Exception = exception;
    }

    public StorageException Exception { get; }

    public string Message => Exception.Message;

    public string? DriveType { get; set; }

    public bool AllowRetry { get; private set; }

    public void SetAllowRetry() => AllowRetry = true;
}

using System;

namespace Melvitia.Common.Windows.Utilities.Reset.Exceptions;

/// <summary>The list of projects to reconnect after the reset could not be written.</summary>
[Serializable]
public sealed class UnableToStageReconnectException : Exception
{
    public UnableToStageReconnectException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }
}

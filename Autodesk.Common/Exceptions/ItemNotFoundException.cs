using System;
using System.Runtime.Serialization;

namespace Autodesk.Common.Exceptions;

/// <summary>An item that an operation needs doesn't exist.</summary>
[Serializable]
public class ItemNotFoundException : Exception
{
    public ItemNotFoundException(string message)
        : base(message)
    {
    }

    public ItemNotFoundException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    protected ItemNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}

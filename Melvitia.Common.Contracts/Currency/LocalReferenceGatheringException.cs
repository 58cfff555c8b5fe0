using System;

namespace Melvitia.Common.Contracts.Currency;

/// <summary>Gathering the references of a local file failed.</summary>
public class LocalReferenceGatheringException : Exception
{
    public LocalReferenceGatheringException(string message)
        : base(message)
    {
    }

    public LocalReferenceGatheringException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

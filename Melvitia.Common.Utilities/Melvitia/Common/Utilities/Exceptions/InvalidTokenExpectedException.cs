using System;
using System.Runtime.Serialization;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>A call refused for its access token, when there are no HTTP details to tell.</summary>
[Serializable]
public class InvalidTokenExpectedException : ExpectedException, IInvalidTokenException
{
    public InvalidTokenExpectedException(string message)
        : base(message)
    {
        IsAuthenticationError = true;
    }

    protected InvalidTokenExpectedException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}

using System;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// A drive could not be mounted (for example its file system engine could not connect to the sync root).
/// </summary>
public class DriveMountFailedException : Exception
{
    public DriveMountFailedException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

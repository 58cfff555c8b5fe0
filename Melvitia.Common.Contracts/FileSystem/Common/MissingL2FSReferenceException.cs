using System;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// A project has no reference to its file system in the L2FS service.
/// </summary>
public class MissingL2FSReferenceException : Exception
{
    public MissingL2FSReferenceException(string message) : base(message)
    {
    }
}

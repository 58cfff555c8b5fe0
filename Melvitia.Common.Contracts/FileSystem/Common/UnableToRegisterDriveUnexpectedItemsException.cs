using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// A drive's folder could not be registered because it holds items that don't belong under the drive's root.
/// </summary>
public class UnableToRegisterDriveUnexpectedItemsException : UnableToRegisterDriveException
{
    public UnableToRegisterDriveUnexpectedItemsException(string message, Exception? innerException, FolderPath drivePath, IEnumerable<FileSystemPath> unexpectedItems)
        : base(message, innerException, drivePath)
    {
        UnexpectedItems = unexpectedItems;
    }

    /// <summary>The items found that don't belong under the drive's root.</summary>
    public IEnumerable<FileSystemPath> UnexpectedItems { get; }
}

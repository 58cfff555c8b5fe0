using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// A drive's folder could not be registered because it already holds items.
/// </summary>
public class UnableToRegisterDriveNotEmptyException : UnableToRegisterDriveException
{
    public UnableToRegisterDriveNotEmptyException(string message, Exception? innerException, FolderPath drivePath) : base(message, innerException, drivePath)
    {
    }
}
